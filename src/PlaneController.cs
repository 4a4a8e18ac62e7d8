/*
 * Drives one plane token: its land index, take-off and finish state, and the chain of animations
 * that moves it. Move starts the chain, and MoveAStep animates one square. MoveAnimEndDelegate
 * runs when each animation ends and either steps again or resolves crashes, bridge flights, colour
 * jumps and finishing, notifying GameController.PlaneMovementEnded at the end. Indices 0 to 51
 * form the shared loop, 52 to 75 are the colour lanes (ending at 57, 63, 69 and 75), and 76, 81,
 * 86 and 91 are take-off squares. GetLandIndexAfterMoving and GetRemainingStepsToWin estimate
 * outcomes for the AI without moving anything. State persists in PlayerPrefs under keys built from
 * colour and index.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of a plane
/// </summary>
public class PlaneController : MonoBehaviour
{
	private GameController gameController;
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	private LandUtil landUtil;
	private MultiplayerUtil multiplayerUtil;
	
	//may not be condidered, not in our board.
	private int targetLandIndex;
	public int currentLandIndex;
	public MyColour colour;
	public int index;
	
	/// <summary>
	/// Square the plane returns to after being crashed or after finishing.
	/// </summary>
	private int homeLandIndex;
	private Land targetLand;
	/// <summary>
	/// Steps left in the current move; MoveAStep decrements it before each square.
	/// </summary>
	private int stepsToMove;
	/// <summary>
	/// Limits a move to one colour jump; it is also set after a bridge flight that crashes lane
	/// planes, which blocks the jump.
	/// </summary>
	private bool hasJumped;
	/// <summary>
	/// Set once the plane overshoots its end square, so the remaining steps count back down.
	/// </summary>
	private bool isBackwarding;
	
	public bool hasTakenOff;
	public bool hasReachedDestination;
	/// <summary>
	/// Cleared when a bridge landing sends lane planes home; their fly-home ends notify the
	/// controller instead.
	/// </summary>
	private bool notifyMovementEnded;
	
	public int score;
	/// <summary>
	/// stepsCanMove, willReachDestination and eatenPlaneCount are outputs that
	/// GetLandIndexAfterMoving writes for the AI.
	/// </summary>
	public int stepsCanMove;
	public bool willReachDestination;
	public int eatenPlaneCount;
	
	/// <summary>
	/// Animation durations in seconds, set by UpdatePlaneSpeed.
	/// </summary>
	private float takeOffTime;
	private float planeMoveTime;
	private float flyTime;
	private float jumpTime;
	private float flyHomeTime;
	
	/// <summary>
	/// Position reported in online play; -1 means no target, and VerifyPlanePosition snaps to it.
	/// </summary>
	public int omTargetLandIndex = -1;
	
	/// <summary>
	/// Last started animation, kept so ToBeKilled can stop it.
	/// </summary>
	private EZAnimation currentAnim;
	
	void Awake ()
	{
		GameObject board = GameObject.Find("Board");
		gameController = board.GetComponent("GameController") as GameController;
		
		gameUtil = GameUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();
		landUtil = LandUtil.GetInstance();
		multiplayerUtil = MultiplayerUtil.GetInstance();
		
		hasTakenOff = false;
	}
	
	public void Init(int _index, int _homeLandIndex, int _currentLandIndex, MyColour _colour)
	{
		index = _index;
		homeLandIndex = _homeLandIndex;
		currentLandIndex = _currentLandIndex;
		colour = _colour;
		
		// Init places the sprite at the home square even if currentLandIndex differs.
		Land land = landUtil.GetLandAt(homeLandIndex);
		transform.localPosition = new Vector3(land.x, land.y, transform.position.z);
		
		InitPlaneSpeed();
	}
	
	/// <summary>
	/// Fills a PlaneData snapshot, which PlaneData.SaveData then writes to PlayerPrefs.
	/// </summary>
	public void CopyTo(PlaneData planeData)
	{
		planeData.index = index;
		planeData.homeLandIndex = homeLandIndex;
		planeData.currentLandIndex = currentLandIndex;
		planeData.colour = colour;
		
		planeData.hasTakenOff = hasTakenOff;
		planeData.hasReachedDestination = hasReachedDestination;
	}
	
	/// <summary>
	/// Reads back what PlaneData.SaveData wrote, with missing keys defaulting to index 0 and false.
	/// The utilities are fetched here again instead of relying on Awake.
	/// </summary>
	public void RestoreData(Player player, int index, MyColour colour)
	{
		gameUtil = GameUtil.GetInstance();
		landUtil = LandUtil.GetInstance();
		
		this.index = index;
		this.colour = colour;
		int colourInt = (int)colour;
		
		currentLandIndex = PlayerPrefs.GetInt(GetPrefName(PrefName.PlaneLandIndex, colourInt, index), 0);
		homeLandIndex = PlayerPrefs.GetInt(GetPrefName(PrefName.PlaneHomeLandIndex, colourInt, index), 0);
		hasTakenOff = PrefsUtil.GetBool(GetPrefName(PrefName.PlaneTakenOff, colourInt, index), false);
		hasReachedDestination = PrefsUtil.GetBool(GetPrefName(PrefName.PlaneReachedDestination, colourInt, index), false);
		
		Land land = landUtil.GetLandAt(currentLandIndex);
		transform.localPosition = new Vector3(land.x, land.y, transform.position.z);
		
		InitPlaneSpeed();
		
		// Finished planes show animation 1 and stand upright; the rest get their facing and stack
		// offset.
		if (hasReachedDestination)
		{
			PackedSprite packedSprite = gameObject.GetComponent("PackedSprite") as PackedSprite;
			packedSprite.PlayAnim(1);
			gameObject.transform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
		}
		else
		{
			RotatePlane();
			CheckPlaneStacking(player);
		}
	}
	
	private string GetPrefName(string prefix, int colourInt, int index)
	{
		// For example, colourInt 2 and index 3 give prefix + "2_3"; this must match PlaneData's
		// key format.
		return prefix + colourInt + "_" + index;
	}
	
	public void ToBeKilled()
	{
		//stop the current animation if it is still running.
		if ((currentAnim != null) && (currentAnim.running))
		{
			currentAnim.Stop();
		}
	}
	
	private void InitPlaneSpeed()
	{
		// A missing Speed pref gives 0, which is normal speed.
		int speed = PlayerPrefs.GetInt(PrefName.Speed, 0);
		UpdatePlaneSpeed(speed);
	}
	
	/// <summary>
	/// speed: 1 for faster movement; otherwise normal speed.
	/// </summary>
	public void UpdatePlaneSpeed(int speed)
	{
		if (speed == 1)
		{
			takeOffTime = 0.7f;
			planeMoveTime = 0.32f;
			flyTime = 0.84f;
			jumpTime = 0.7f;
			flyHomeTime = 0.9f;
		}
		else
		{
			takeOffTime = 1.0f;
			planeMoveTime = 0.45f;
			flyTime = 1.2f;
			jumpTime = 1.0f;
			flyHomeTime = 1.2f;
		}
	}
	
	public void DelayMove(int _stepsToMove)
	{
		StartCoroutine(DelayMoveConroutine(_stepsToMove));
	}
	
	private IEnumerator DelayMoveConroutine(int _stepsToMove)
	{
		// Waits 1 second before the move begins.
		yield return new WaitForSeconds(1f);
		Move(_stepsToMove);
	}
	
	public void Move(int _stepsToMove)
	{
		// Finished planes ignore moves, and a step count of zero or less starts no animation, so
		// no end notification follows.
		if (!hasReachedDestination)
		{
			stepsToMove = _stepsToMove;
			hasJumped = false;
			isBackwarding = false;
			notifyMovementEnded = true;
			
			if (stepsToMove > 0)
			{
				//move the plane front of all lands
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 10f);
				MoveAStep();
			}
		}
	}
	
	private void MoveAStep()
	{
		stepsToMove--;
		
		// A plane that has not taken off uses any move to reach its take-off square, and the rest
		// of the roll is discarded.
		targetLandIndex = GetTakeOffIndex();
		if (targetLandIndex > -1) //plane is taking off
		{
			hasTakenOff = true;
			stepsToMove = 0; //player cannot use the rest of steps to move
			
			audioUtil.PlaySoundEffect(SoundEffectType.TakeOff);
			RotateToTarget(currentLandIndex, targetLandIndex);
			currentLandIndex = targetLandIndex;
			targetLand = landUtil.GetLandAt(currentLandIndex);
			
			currentAnim = AnimatePosition.Do(
				gameObject
				, EZAnimation.ANIM_MODE.To
				, new Vector3(targetLand.x, targetLand.y, gameObject.transform.localPosition.z)
				, EZAnimation.cubicOut
				, takeOffTime
				, 0f 
				, null
				, MoveAnimEndDelegate);
		}
		else //general movement (one step)
		{
			audioUtil.PlaySoundEffect(SoundEffectType.Move);
			
			if (isBackwarding)
			{
				targetLandIndex = currentLandIndex - 1;
			}
			else
			{
				// Forward steps wrap the loop for non-red planes; for example, yellow going from
				// 51 to 52 becomes 0.
				targetLandIndex = currentLandIndex + 1;
				targetLandIndex = GetConvertedDestination(currentLandIndex, targetLandIndex);
			}
			
			// Leaving a take-off square lands on the colour's first loop square: red goes 76+1=77
			// to 0, yellow 82 to 13, blue 87 to 26, green 92 to 39.
			if (targetLandIndex > 76)
			{
				switch (colour)
				{	
				case MyColour.RED:
					targetLandIndex -= 77; break;
				case MyColour.YELLOW:
					targetLandIndex -= 69; break;
				case MyColour.BLUE:
					targetLandIndex -= 61; break;
				case MyColour.GREEN:
					targetLandIndex -= 53; break;
				}
			}
			else
			{
				// Overshooting the end square bounces back; for example, red stepping to 58 past
				// its end at 57 lands on 56 and reverses for the remaining steps.
				if (colour == MyColour.RED && targetLandIndex == 58)
				{
					targetLandIndex = 56; 
					isBackwarding = true;
				}
				else if (colour == MyColour.YELLOW && targetLandIndex == 64)
				{
					targetLandIndex = 62; 
					isBackwarding = true;
				}
				else if (colour == MyColour.BLUE && targetLandIndex == 70)
				{
					targetLandIndex = 68; 
					isBackwarding = true;
				}
				else if (colour == MyColour.GREEN && targetLandIndex == 76)
				{
					targetLandIndex = 74; 
					isBackwarding = true;
				}
				else if (colour == MyColour.RED && targetLandIndex == 50)
				{
					// Lane entries replace the next loop square: red's 50 becomes 52, yellow's 11
					// becomes 58, blue's 24 becomes 64 and green's 37 becomes 70.
					targetLandIndex = 52;
				}
				else if (colour == MyColour.YELLOW && targetLandIndex == 11)
				{
					targetLandIndex = 58;
				}
				else if (colour == MyColour.BLUE && targetLandIndex == 24)
				{
					targetLandIndex = 64;
				}
				else if (colour == MyColour.GREEN && targetLandIndex == 37)
				{
					targetLandIndex = 70;
				}
			}
			
			currentLandIndex = targetLandIndex;
			targetLand = landUtil.GetLandAt(currentLandIndex);
			
			currentAnim = AnimatePosition.Do(
				gameObject
				, EZAnimation.ANIM_MODE.To
				, new Vector3(targetLand.x, targetLand.y, gameObject.transform.localPosition.z)
				, EZAnimation.sinusOut
				, planeMoveTime
				, 0f 
				, null
				, MoveAnimEndDelegate);
		}
	}
	
	private void MoveAnimEndDelegate(EZAnimation anim)
	{
		// Runs after every animation, including flights and jumps, so a jump can lead into a
		// bridge flight and the reverse. Checks go in order: crash, bridge, colour jump, finish,
		// then settle.
		if (stepsToMove > 0)
		{
			//can jump to next block directly
			RotatePlane();
			MoveAStep();
		}
		else
		{
			// On a crash this plane sends no notification; the planes it sent home notify from
			// FlyToHomeEndDelegate.
			if (!HasCrashed()) //movement ended without crashing
			{
				if (IsAtFlyPoint())
				{
					// Bridge flight, for example red from 17 to 29.
					targetLandIndex = GetIndexAfterFlying();
					
					RotateToTarget(currentLandIndex, targetLandIndex, true);
					currentLandIndex = targetLandIndex;
					targetLand = landUtil.GetLandAt(currentLandIndex);

					audioUtil.PlaySoundEffect(SoundEffectType.FlyAcross);
					currentAnim = AnimatePosition.Do(
						gameObject
						, EZAnimation.ANIM_MODE.To
						, new Vector3(targetLand.x, targetLand.y, gameObject.transform.localPosition.z)
						, EZAnimation.cubicOut
						, flyTime
						, 0f 
						, null
						, MoveAnimEndDelegate);
					
					// Planes sitting in this colour's landing lane are sent home after the flight.
					if (CheckCrashingInLandingLane())
					{
						notifyMovementEnded = false;
					}
				}
				else if (!hasJumped && landUtil.GetLandColourAt(currentLandIndex) == colour)
				{
					// Landing on its own colour jumps 4 squares ahead once per move, with the loop
					// wrap applied.
					hasJumped = true;
					
					targetLandIndex = GetConvertedDestination(currentLandIndex, currentLandIndex + 4);
					RotateToTarget(currentLandIndex, targetLandIndex);
					currentLandIndex = targetLandIndex;
					targetLand = landUtil.GetLandAt(currentLandIndex);
				
					audioUtil.PlaySoundEffect(SoundEffectType.Jump4);
					currentAnim = AnimatePosition.Do(
						gameObject
						, EZAnimation.ANIM_MODE.To
						, new Vector3(targetLand.x, targetLand.y, gameObject.transform.localPosition.z)
						, EZAnimation.cubicOut
						, jumpTime
						, 0f 
						, null
						, MoveAnimEndDelegate);
				}
				//final step
				else if (CheckHasDestinationReached(-1))
				{
					// The end square is checked only after crash, bridge and jump handling.
					hasReachedDestination = true;
					
					FlyBackHome(true);
				}
				else
				{
					RotatePlane();
					CheckPlaneStacking(gameUtil.CurrentPlayer);
					
					if (notifyMovementEnded)
					{
						gameController.PlaneMovementEnded();
					}
				}	
			}
		}
	}
	
	public void FlyBackHome(bool hasFinished)
	{
		// A plane knocked back loses its taken-off state and must take off again; a finished plane
		// keeps it.
		if (!hasFinished)
		{
			hasTakenOff = false;
		}
		
		RotateToTarget(currentLandIndex, homeLandIndex);
		
		currentLandIndex = homeLandIndex;
		targetLand = landUtil.GetLandAt(currentLandIndex);
		
		if (hasFinished)
		{
			audioUtil.PlaySoundEffect(SoundEffectType.WinFlyHome);
		}
		currentAnim = AnimatePosition.Do(
			gameObject
			, EZAnimation.ANIM_MODE.To
			, new Vector3(targetLand.x, targetLand.y, gameObject.transform.localPosition.z)
			, EZAnimation.cubicOut
			, flyHomeTime
			, 0f 
			, null
			, FlyToHomeEndDelegate);
	}
	
	//adjust the plane to static animation if it has reached the final step
	private void FlyToHomeEndDelegate(EZAnimation anim)
	{
		// Runs for both finished and crashed planes, and each one notifies the controller when it
		// arrives.
		if (hasReachedDestination)
		{
			PackedSprite packedSprite = gameObject.GetComponent("PackedSprite") as PackedSprite;
			packedSprite.PlayAnim(1);
		}
		
		gameObject.transform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
		gameController.PlaneMovementEnded();
	}
	
	private void RotatePlane()
	{
		// Facing comes from fixed index ranges; corner squares depend on colour because a plane
		// entering its lane turns differently. Squares not listed face 0.
		float angle = 0.0f;
		
		int currIndex = currentLandIndex;
		
		if (currIndex == 81 || (currIndex == 10 && colour == MyColour.YELLOW) || (currIndex == 23 && colour != MyColour.BLUE))
		{
			angle = 270f;
		}
		else if (currIndex == 91 || (currIndex == 36 && colour == MyColour.GREEN) || (currIndex == 49 && colour != MyColour.RED))
		{
			angle = 90f;
		}
		else if (currIndex == 86 || (currIndex == 23 && colour == MyColour.BLUE) || (currIndex == 36 && colour != MyColour.GREEN))
		{
			angle = 180f;
		}
		else if ((3 <= currIndex && currIndex <= 6) || (39 <= currIndex && currIndex <= 42) || (46 <= currIndex && currIndex <= 51 && currIndex != 49) || (70 <= currIndex && currIndex <= 75))
		{
			angle = 90f;
		}
		else if ((13 <= currIndex && currIndex <= 16) || (20 <= currIndex && currIndex <= 25 && currIndex != 23) || (30 <= currIndex && currIndex <= 32) || (58 <= currIndex && currIndex <= 63))
		{
			angle = 270f;
		}
		else if ((26 <= currIndex && currIndex <= 29) || (33 <= currIndex && currIndex <= 38 && currIndex != 36) || (43 <= currIndex && currIndex <= 45) || (64 <= currIndex && currIndex <= 69))
		{
			angle = 180f;
		}
		
		if (gameObject.transform.rotation.z != angle)
		{
			currentAnim = AnimateRotation.Do(
				gameObject
				, EZAnimation.ANIM_MODE.To
				, new Vector3(0f, 0f, angle)
				, EZAnimation.cubicOut
				, 0.3f
				, 0f 
				, null
				, null);
		}
	}
	
	private void RotateToTarget(int currenIndex, int targetIndex)
	{
		RotateToTarget(currenIndex, targetIndex, false);
	}
	
	private void RotateToTarget(int currenIndex, int targetIndex, bool isToFlying)
	{
		Land currLand = landUtil.GetLandAt(currenIndex);
		Land targetLand = landUtil.GetLandAt(targetIndex);
		// The ±90 offset turns the sprite's facing toward the target.
		float angle = Mathf.Atan((targetLand.y - currLand.y) / (targetLand.x - currLand.x)) * Mathf.Rad2Deg;
		
		if (targetLand.x >= currLand.x)
		{
			angle -= 90.0f;
		}
		else
		{
			angle += 90.0f;
		}
			
		gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}
	
	private bool IsAtFlyPoint()
	{
		// True on the bridge square for this plane's colour.
		if ((currentLandIndex == 4 && colour == MyColour.GREEN) ||
			(currentLandIndex == 17 && colour == MyColour.RED) ||
			(currentLandIndex == 30 && colour == MyColour.YELLOW) ||
			(currentLandIndex == 43 && colour == MyColour.BLUE) )
		{
			return true;
		}
		return false;
	}
	
	private int GetIndexAfterFlying()
	{
		// Bridge landing square for each colour; any other colour gets 0.
		int index = 0;
		
		switch (colour)
		{
		case MyColour.RED:
			index = 29; break;
		case MyColour.YELLOW:
			index = 42; break;
		case MyColour.BLUE:
			index = 3; break;
		case MyColour.GREEN:
			index = 16; break;
		}
		return index;
	}
	
	private bool CheckHasDestinationReached(int index)
	{
		bool hasReached = false;
		
		// A negative index means the current square is checked.
		if (index < 0)
		{
			index = currentLandIndex;
		}
		
		switch (colour)
		{
		case MyColour.RED:
			if (index == 57)
				hasReached = true;
			break;
		case MyColour.YELLOW:
			if (index == 63)
				hasReached = true;
			break;
		case MyColour.BLUE:
			if (index == 69)
				hasReached = true;
			break;
		case MyColour.GREEN:
			if (index == 75)
				hasReached = true;
			break;
		}
		
		return hasReached;
	}
	
	private int GetTakeOffIndex()
	{
		// Returns -1 once the plane has taken off; otherwise the colour's take-off square.
		int index = -1;
		
		if (!hasTakenOff)
		{
			switch (colour)
			{
			case MyColour.RED:
				index = 76; break;
			case MyColour.YELLOW:
				index = 81; break;
			case MyColour.BLUE:
				index = 86; break;
			case MyColour.GREEN:
				index = 91; break;
			}
		}
		return index;
	}
	
	private int GetConvertedDestination(int currentIndex, int destination)
	{
		//convert destination into new index
		if (destination > 51 && currentIndex <= 51 && colour != MyColour.RED)
		{
			destination -= 52;
		}
		return destination;
	}
	
	public bool CanMove(int rolledNumber)
	{
		// Only the current player's unfinished planes can move, and a parked plane also needs a
		// take-off number.
		Player currentPlayer = gameUtil.CurrentPlayer;
		if (colour == currentPlayer.colour && !hasReachedDestination)
		{
			if (hasTakenOff)
			{
				return true;
			}
			else if (gameUtil.IsTakeOffNum(rolledNumber))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsOnTheWay()
	{
		if (hasTakenOff && !hasReachedDestination)
		{
			return true;
		}
		return false;
	}
	
	private bool HasCrashed()
	{
		// Checked only when more than one plane shares the square. Each plane of another colour is
		// sent home and counted in planesFlyingCount.
		bool hasCrashed = false;
		
		List<PlaneController> planes = landUtil.GetPlanesOnLand(currentLandIndex);
		if (planes != null && planes.Count > 1)
		{
			foreach (PlaneController plane in planes)
			{
				if (plane.colour != colour)
				{
					hasCrashed = true;
					gameUtil.planesFlyingCount ++;
					plane.FlyBackHome(false);
				}
			}
		}

		if (hasCrashed)
		{
			if (multiplayerUtil.isOnlineMultiplayer)
			{
				multiplayerUtil.UpdatePlaneCrashingRecords(planes, true);
			}
			
			audioUtil.PlaySoundEffect(SoundEffectType.Crashed);
			Land targetLand = landUtil.GetLandAt(currentLandIndex);
			
			gameController.PlayExplodeAnimation(targetLand.x, targetLand.y);
			RotatePlane();
		}
		
		return hasCrashed;
	}
	
	private void CheckPlaneStacking(Player player)
	{
		// For example, 3 of the player's planes on one square shift by 2 × planeStackOffset
		// outward from the board centre, with z = 13. A lone plane has z raised back to 15 after
		// Move set it to 10.
		List<PlaneController> planes = landUtil.GetPlayerPlanesOnLand(player, currentLandIndex);
		if (planes != null && planes.Count > 1)
		{
			float offsetX = gameUtil.planeStackOffset * (planes.Count - 1);
			float offsetY = offsetX;
			
			if (gameObject.transform.position.x < 0)
			{
				offsetX = -offsetX;
			}
			
			if (gameObject.transform.position.y < 0)
			{
				offsetY = -offsetY;
			}
			
			gameObject.transform.position = new Vector3(
				gameObject.transform.position.x + offsetX, 
				gameObject.transform.position.y + offsetY, 
				16f - planes.Count);
		}
		else
		{
			if (gameObject.transform.position.z < 15f)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 15f);
			}
		}
	}
	
	private bool CheckCrashingInLandingLane()
	{
		// Marks hasJumped so no colour jump follows the bridge landing.
		List<PlaneController> planesCrashing = landUtil.GetPlanesCrashedInLandingLane(colour);
		if (planesCrashing != null && planesCrashing.Count > 0)
		{
			if (multiplayerUtil.isOnlineMultiplayer)
			{
				multiplayerUtil.UpdatePlaneCrashingRecords(planesCrashing, false);
			}
			
			hasJumped = true;
			gameUtil.planesFlyingCount += planesCrashing.Count;
			StartCoroutine(DelayFlyBackHome(planesCrashing));
			return true;
		}
		return false;
	}
	
	private IEnumerator DelayFlyBackHome(List<PlaneController> planesCrashing)
	{
		// Waits half a second, then explodes at the first crashed plane's square and sends every
		// crashed plane home.
		yield return new WaitForSeconds(0.5f);
		
		audioUtil.PlaySoundEffect(SoundEffectType.Crashed);
		
		PlaneController planeExploded = planesCrashing[0];
		Land targetLand = landUtil.GetLandAt(planeExploded.currentLandIndex);
		gameController.PlayExplodeAnimation(targetLand.x, targetLand.y);
	
		foreach (PlaneController plane in planesCrashing)
		{
			plane.FlyBackHome(false);
		}
	}
	
	//for AI use only
	public int GetLandIndexAfterMoving(int stepsToMove)
	{
		int convertedLandIndex = currentLandIndex;
		stepsCanMove = stepsToMove;
		eatenPlaneCount = 0;
		willReachDestination = false;
		bool eatOnLanding = false;
		bool passBridge = false;
		int bringOthersHomeCount = 0;
		
		convertedLandIndex += stepsToMove;
		
		if (convertedLandIndex > 76)  //in-game index for last block, forced conversion
		{
			switch (colour)
			{	
			case MyColour.RED:
				convertedLandIndex -= 77; break;
			case MyColour.YELLOW:
				convertedLandIndex -= 69; break;
			case MyColour.BLUE:
				convertedLandIndex -= 61; break;
			case MyColour.GREEN:
				convertedLandIndex -= 53; break;
			}
		}
		else
		{
			convertedLandIndex = GetConvertedDestination(currentLandIndex, convertedLandIndex);
		}
		
		// If the landing square holds opponents, no jump or bridge is considered.
		bringOthersHomeCount = BringOthersHomeCount(convertedLandIndex);
		if (bringOthersHomeCount <= 0)
		{
			//jump to next colourful area(except for 4 jump corners)?
			if (landUtil.GetLandColourAt(convertedLandIndex) == colour
				&& convertedLandIndex != 4
				&& convertedLandIndex != 17
				&& convertedLandIndex != 30
				&& convertedLandIndex != 43
				&& !WillBringOthersHome(convertedLandIndex)
				)
			{
				// A jump adds 4 steps and sets eatOnLanding, which stops a second jump after a
				// bridge.
				convertedLandIndex += 4;
				stepsCanMove += 4;
				eatOnLanding = true;
				convertedLandIndex = GetConvertedDestination(convertedLandIndex - 4, convertedLandIndex);
			}
			
			//throught bridge?
			if ((convertedLandIndex == 4 && colour == MyColour.GREEN)
				|| (convertedLandIndex == 17 && colour == MyColour.RED)
				|| (convertedLandIndex == 30 && colour == MyColour.YELLOW)
				|| (convertedLandIndex == 43 && colour == MyColour.BLUE) )
			{
				if (!WillBringOthersHome(convertedLandIndex))
				{
					convertedLandIndex = GetIndexAfterFlying();
					// The bridge adds 12 steps; planes in this colour's landing lane count as
					// eaten.
					stepsCanMove += 12;
					passBridge = true;
					
					List<PlaneController> planesCrashing = landUtil.GetPlanesCrashedInLandingLane(colour);
					if (planesCrashing != null && planesCrashing.Count > 0)
					{
						eatenPlaneCount += planesCrashing.Count;
						eatOnLanding = true;
					}
				}
			}
			
			// Opponents are recounted at the square reached after the jump or bridge.
			if (bringOthersHomeCount <= 0)
			{
				bringOthersHomeCount = BringOthersHomeCount(convertedLandIndex);
			}
			
			//jump to next colourful area
			if (passBridge
				&& !eatOnLanding
				&& landUtil.GetLandColourAt(convertedLandIndex) == colour
				&& bringOthersHomeCount <= 0)
			{
				convertedLandIndex += 4;
				stepsCanMove += 4;
				convertedLandIndex = GetConvertedDestination(convertedLandIndex - 4, convertedLandIndex);
			}
		}
		
		if (bringOthersHomeCount > 0)
		{
			eatenPlaneCount += bringOthersHomeCount;
		}
		
		willReachDestination = CheckHasDestinationReached(convertedLandIndex);
		
		if (!hasTakenOff)
		{
			// A parked plane's move only takes it off, so it counts as 0 steps.
			stepsCanMove = 0;
		}

		return convertedLandIndex;
	}
	
	private int BringOthersHomeCount(int comingLandIndex)
	{
		int count = 0;
		// Only the first plane's colour is checked; if it is an opponent, every plane on the
		// square is counted.
		List<PlaneController> planes = landUtil.GetPlanesOnLand(comingLandIndex);
		if (planes != null && planes.Count > 0)
		{
			PlaneController plane = planes[0];
			if (plane.colour != colour)
			{
				count += planes.Count;
			}
		}
		return count;
	}
	
	private bool WillBringOthersHome(int comingLandindex)
	{
		if (BringOthersHomeCount(comingLandindex) > 0)
		{
			return true;
		}
		return false;
	}
	
	//for AI use only
	public int GetRemainingStepsToWin()
	{
		int destination = 56;
		int convertedLandIndex = currentLandIndex + 1;
		
		if (convertedLandIndex >= 77)
		{
			return destination;
		}
		
		if (colour == MyColour.RED)
		{
			if (convertedLandIndex >= 1 && convertedLandIndex <= 50)
			{
				return (destination - convertedLandIndex);
			}
			else if (convertedLandIndex >= 53 && convertedLandIndex <= 57)
			{
				return (destination - (convertedLandIndex - 2));
			}
		}
		
		if (colour == MyColour.YELLOW)
		{
			if (convertedLandIndex >= 14 && convertedLandIndex <= 52)
			{
				return (destination - (convertedLandIndex - 13));
			}
			else if (convertedLandIndex >= 1 && convertedLandIndex <= 11)
			{
				return (destination - (convertedLandIndex + 39));
			}
			else if (convertedLandIndex >= 59 && convertedLandIndex <= 63)
			{
				return (destination - (convertedLandIndex - 8));
			}
		}
		
		if (colour == MyColour.BLUE)
		{
			if (convertedLandIndex >= 27 && convertedLandIndex <= 52)
			{
				return (destination - (convertedLandIndex - 26));
			}
			else if (convertedLandIndex >= 1 && convertedLandIndex <= 24)
			{
				return (destination - (convertedLandIndex + 26));
			}
			else if (convertedLandIndex >= 65 && convertedLandIndex <= 69)
			{
				return (destination - (convertedLandIndex - 14));
			}
		}
		
		if (colour == MyColour.GREEN)
		{
			if (convertedLandIndex >= 40 && convertedLandIndex <= 52)
			{
				return (destination - (convertedLandIndex - 39));
			}
			else if (convertedLandIndex >= 1 && convertedLandIndex <= 37)
			{
				return (destination - (convertedLandIndex + 13));
			}
			else if (convertedLandIndex >= 71 && convertedLandIndex <= 75)
			{
				return (destination - (convertedLandIndex - 20));
			}
		}
		
		return 0;
	}
	
	//for online multiplayer mode only
	public void VerifyPlanePosition()
	{
		// Snaps to the online position unless the plane was just sent home locally.
		if (omTargetLandIndex > -1
				&& currentLandIndex != omTargetLandIndex
				&& !JustCrashed())
		{
			currentLandIndex = omTargetLandIndex;
			Land targetLand = landUtil.GetLandAt(currentLandIndex);
			transform.localPosition = new Vector3(targetLand.x, targetLand.y, transform.position.z);
			RotatePlane();
		}
	}
	
	private bool JustCrashed()
	{
		// A plane at index 77 or above whose target is not a take-off square counts as just sent
		// back, so the stale target is not applied.
		if (currentLandIndex >= 77
			&& omTargetLandIndex != 76
			&& omTargetLandIndex != 81
			&& omTargetLandIndex != 86
			&& omTargetLandIndex != 91)
		{
			return true;
		}
		return false;
	}
}
