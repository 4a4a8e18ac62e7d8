using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 96 lands of the board: 0-51 the loop, 52-75 the landing lanes (RED, YELLOW, BLUE, GREEN, six
/// each), then for each colour its launch land and four hangars (76-80, 81-85, 86-90, 91-95).
/// </summary>
public class LandUtil
{
	private static LandUtil instance;
	
	private const float CentreY = 85f;
	private const float LoopRadius = 250f;
	
	/// <summary>
	/// Loop land i has colour loopColours[i % 4].
	/// </summary>
	private static readonly MyColour[] loopColours = {MyColour.GREEN, MyColour.RED, MyColour.YELLOW, MyColour.BLUE};
	
	/// <summary>
	/// The land of the landing lane that each colour's flight crosses, by colour: RED crosses
	/// BLUE's lane, YELLOW GREEN's, BLUE RED's and GREEN YELLOW's.
	/// </summary>
	private static readonly int[] crossedLaneLands = {66, 72, 54, 60};
	
	private Land[] lands;
	
	public static LandUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new LandUtil();
		}
		return instance;
	}
	
	/// <summary>
	/// The loop runs clockwise round the board's centre from RED's corner (bottom left); each
	/// landing lane runs from its colour's entrance to the centre, and each colour's launch land
	/// and hangars lie in its corner.
	/// </summary>
	private LandUtil()
	{
		lands = new Land[96];
		for (int i = 0; i < 52; i++)
		{
			lands[i] = CreateLand(215f - i * 360f / 52f, LoopRadius);
			lands[i].colour = loopColours[i % 4];
		}
		for (int c = 0; c < 4; c++)
		{
			for (int step = 0; step < 6; step++)
			{
				lands[52 + c * 6 + step] = CreateLand(229f - 90f * c, 210f - 35f * step);
			}
			lands[76 + c * 5] = CreateLand(203f - 90f * c, 300f);
			Land corner = CreateLand(225f - 90f * c, 330f);
			for (int hangar = 0; hangar < 4; hangar++)
			{
				lands[77 + c * 5 + hangar] = new Land(corner.x + (hangar % 2 == 0 ? -20f : 20f), corner.y + (hangar < 2 ? 20f : -20f));
			}
		}
	}
	
	private Land CreateLand(float degrees, float radius)
	{
		float radians = degrees * Mathf.PI / 180f;
		return new Land(radius * Mathf.Cos(radians), CentreY + radius * Mathf.Sin(radians));
	}
	
	public Land GetLandAt(int index)
	{
		return lands[index];
	}
	
	public MyColour GetLandColourAt(int index)
	{
		return lands[index].colour;
	}
	
	/// <summary>
	/// The planes of every player standing on the land.
	/// </summary>
	public List<PlaneController> GetPlanesOnLand(int index)
	{
		List<PlaneController> result = new List<PlaneController>();
		List<Player> players = GameUtil.GetInstance().players;
		if (players != null)
		{
			foreach (Player player in players)
			{
				result.AddRange(GetPlayerPlanesOnLand(player, index));
			}
		}
		return result;
	}
	
	public List<PlaneController> GetPlayerPlanesOnLand(Player player, int index)
	{
		List<PlaneController> result = new List<PlaneController>();
		if (player != null && player.planes != null)
		{
			foreach (PlaneController plane in player.planes)
			{
				if (plane.currentLandIndex == index)
				{
					result.Add(plane);
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// The planes of other colours standing on the land of the landing lane that this colour's
	/// flight crosses.
	/// </summary>
	public List<PlaneController> GetPlanesCrashedInLandingLane(MyColour colour)
	{
		List<PlaneController> result = new List<PlaneController>();
		foreach (PlaneController plane in GetPlanesOnLand(crossedLaneLands[(int)colour]))
		{
			if (plane.colour != colour)
			{
				result.Add(plane);
			}
		}
		return result;
	}
}
