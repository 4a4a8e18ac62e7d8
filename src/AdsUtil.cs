using UnityEngine;

/// <summary>
/// The ad banner. No ad network is called: the banner is only marked shown or hidden.
/// </summary>
public class AdsUtil
{
	private static AdsUtil instance;
	
	/// <summary>
	/// Set while the player has not bought the game without ads (HasAds).
	/// </summary>
	public bool displayAds;
	
	public bool isShowingAds;
	
	public static AdsUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new AdsUtil();
		}
		return instance;
	}
	
	public void DisplayAds()
	{
		isShowingAds = displayAds;
	}
	
	public void HideAds()
	{
		isShowingAds = false;
	}
	
	public void DestroyAds()
	{
		isShowingAds = false;
	}
}
