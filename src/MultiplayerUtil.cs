using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Online play: who I am in the match, whose turn it is, the daily limit and my results.
/// </summary>
public class MultiplayerUtil
{
	private static MultiplayerUtil instance;
	
	public bool isOnlineMultiplayer;
	public Player me;
	public int expectedPlayerCount;
	public int RolledRounds;
	
	/// <summary>
	/// Set once my result of the match is recorded, so it is recorded once.
	/// </summary>
	private bool hasRecordedResult;
	
	public static MultiplayerUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new MultiplayerUtil();
		}
		return instance;
	}
	
	#region me
	public string MyPlayerId
	{
		get { return GameCenterBinding.playerIdentifier(); }
	}
	
	public bool IsPlayerAuthenticated
	{
		get { return GameCenterBinding.isPlayerAuthenticated(); }
	}
	
	public bool IsMe(string playerId)
	{
		return playerId != null && playerId == MyPlayerId;
	}
	
	public bool isMyTurn
	{
		get
		{
			Player currentPlayer = GameUtil.GetInstance().CurrentPlayer;
			return isOnlineMultiplayer && currentPlayer != null && IsMe(currentPlayer.ID);
		}
	}
	
	/// <summary>
	/// A new match: I am that player and my result is not recorded yet.
	/// </summary>
	public void SetMe(Player player)
	{
		me = player;
		me.InitMyStats();
		hasRecordedResult = false;
		RolledRounds = 0;
	}
	#endregion
	
	#region limits and results
	/// <summary>
	/// While online play is limited (LimitOnlineMP), one online game a day.
	/// </summary>
	public bool CanPlayOnlineMultiplayer()
	{
		if (!GameUtil.GetInstance().limitOnlineMP)
		{
			return true;
		}
		return PlayerPrefs.GetString(PrefName.OnlineMPPlayedDate, string.Empty) != Today()
			|| PlayerPrefs.GetInt(PrefName.OnlineMPPlayedTimes, 0) < 1;
	}
	
	public static string Today()
	{
		return DateTime.Now.ToString("yyyy-MM-dd");
	}
	
	/// <summary>
	/// Records my result of the match with one of my Player's counters (OMAddWinCount,
	/// OMAddDrawCount, OMAddLossCount), once a match.
	/// </summary>
	public void RecordMyResult(Action addCount)
	{
		if (!hasRecordedResult)
		{
			hasRecordedResult = true;
			addCount();
		}
	}
	
	/// <summary>
	/// I paused a running game: in an online game that counts against me until it is reset.
	/// </summary>
	public void IHavePaused()
	{
		if (isOnlineMultiplayer)
		{
			PrefsUtil.SetBool(PrefName.HasPausedRecently, true);
		}
	}
	
	public void ResetQuitGameStatus()
	{
		PrefsUtil.SetBool(PrefName.HasPausedRecently, false);
	}
	
	/// <summary>
	/// I leave the online match: a loss, and back to the main menu.
	/// </summary>
	public void IHaveDisconnected(UIPanelManager menuManager, GUIUtil guiUtil)
	{
		if (isOnlineMultiplayer)
		{
			GameUtil gameUtil = GameUtil.GetInstance();
			RecordMyResult(me.OMAddLossCount);
			gameUtil.OMUpdatePlayedTimes();
			GameCenterMultiplayerBinding.disconnect();
			isOnlineMultiplayer = false;
			gameUtil.NotifyCleanGame();
			menuManager.BringIn("GUIMainMenu");
		}
	}
	
	/// <summary>
	/// Counts the crashed planes: those of others when the moving player is me, else mine.
	/// </summary>
	public void UpdatePlaneCrashingRecords(List<PlaneController> planes, bool isCrashedOnLanding)
	{
		bool isMyMove = isMyTurn;
		int count = 0;
		foreach (PlaneController plane in planes)
		{
			if ((plane.colour == me.colour) != isMyMove)
			{
				count++;
			}
		}
		if (count > 0 && isMyMove)
		{
			me.OMAddCrashedPlanesCount(count);
		}
		else if (count > 0)
		{
			me.OMAddBeingCrashedPlanesCount(count);
		}
	}
	#endregion
}
