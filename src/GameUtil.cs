using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game in progress: its players, whose turn it is, its settings, and its saving and
/// restoring through PlayerPrefs.
/// </summary>
public class GameUtil
{
	private static GameUtil instance;
	
	private const string LeaderBoardPrefix = "flyingchess.";
	
	public GameController gameController;
	public GameStatus status;
	public List<Player> players;
	public List<Player> finishedPlayers;
	public Difficulty difficulty;
	public List<int> takeOffNums;
	
	/// <summary>
	/// Planes of this turn still flying (sent home or moving); the turn goes on when all landed.
	/// </summary>
	public int planesFlyingCount;
	public float planeStackOffset = 6f;
	public bool isIPadVersion;
	public bool countPlayedTimes = true;
	public bool limitOnlineMP;
	public bool hasSavedPlayerStats;
	public bool blockRateNowDialog;
	
	private int currentPlayerIndex;
	private SimpleSprite imgCurrentPlayer;
	private SimpleSprite imgOverlay;
	
	/// <summary>
	/// The players and whose turn it was at the start of the current turn: what SaveData writes.
	/// </summary>
	private List<Player> tempPlayers;
	private int tempPlayerIndex;
	
	public static GameUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new GameUtil();
		}
		return instance;
	}
	
	private GameUtil()
	{
		SetTakeOffNumbers(3);
	}
	
	#region players and turns
	public Player CurrentPlayer
	{
		get
		{
			if (players == null || players.Count == 0)
			{
				return null;
			}
			return players[currentPlayerIndex];
		}
	}
	
	public bool isCurrentPlayerHuman()
	{
		return CurrentPlayer.isHuman;
	}
	
	public bool HasPlayerOfColour(MyColour colour)
	{
		return players != null && players.Exists(player => player.colour == colour);
	}
	
	/// <summary>
	/// The next player in turn order after the current one who still plays.
	/// </summary>
	private int GetNextPlayerIndex()
	{
		for (int i = 1; i <= players.Count; i++)
		{
			int index = (currentPlayerIndex + i) % players.Count;
			if (IsPlaying(players[index]))
			{
				return index;
			}
		}
		return currentPlayerIndex;
	}
	
	public void SwitchPlayer()
	{
		currentPlayerIndex = GetNextPlayerIndex();
		UpdateCurrentPlayerImage();
	}
	
	public string GetNextPlayerId()
	{
		return players[GetNextPlayerIndex()].ID;
	}
	
	/// <summary>
	/// The turn goes to that player of the online match; every plane is first put where its
	/// owner's game reported it.
	/// </summary>
	public void OMSwtichToPlayer(string playerId)
	{
		foreach (Player player in players)
		{
			foreach (PlaneController plane in player.planes)
			{
				plane.VerifyPlanePosition();
			}
		}
		int index = players.FindIndex(player => player.ID == playerId);
		if (index > -1)
		{
			currentPlayerIndex = index;
		}
		UpdateCurrentPlayerImage();
	}
	
	public void AddToFinishedPlayer(Player player)
	{
		if (finishedPlayers == null)
		{
			finishedPlayers = new List<Player>();
		}
		if (!finishedPlayers.Contains(player))
		{
			finishedPlayers.Add(player);
		}
	}
	
	/// <summary>
	/// A game ends when at most one player still plays.
	/// </summary>
	public bool IsGameEnded()
	{
		return players.FindAll(IsPlaying).Count <= 1;
	}
	
	private static bool IsPlaying(Player player)
	{
		return !player.isFinished && !player.hasDisconnected;
	}
	
	/// <summary>
	/// Keeps the current player's picture and its overlay; they change with every turn.
	/// </summary>
	public void SetCurrentPlayerImage(SimpleSprite imgCurrentPlayer, SimpleSprite imgOverlay)
	{
		this.imgCurrentPlayer = imgCurrentPlayer;
		this.imgOverlay = imgOverlay;
	}
	
	/// <summary>
	/// Shows the current player's plane; the overlay covers it unless that player plays on this
	/// device.
	/// </summary>
	private void UpdateCurrentPlayerImage()
	{
		Player player = CurrentPlayer;
		if (imgCurrentPlayer != null && player != null)
		{
			imgCurrentPlayer.renderer.material.mainTexture = (Texture)Resources.Load("_Planes/plane_" + player.colour.ToString().ToLower());
			MultiplayerUtil multiplayerUtil = MultiplayerUtil.GetInstance();
			bool playsHere = player.isHuman && (!multiplayerUtil.isOnlineMultiplayer || multiplayerUtil.IsMe(player.ID));
			imgOverlay.Hide(playsHere);
		}
	}
	#endregion
	
	#region settings
	/// <summary>
	/// By their count: 1 is {6}, 2 is {5, 6}, any other {2, 4, 6}.
	/// </summary>
	public void SetTakeOffNumbers(int count)
	{
		if (count == 1)
		{
			takeOffNums = new List<int> {6};
		}
		else if (count == 2)
		{
			takeOffNums = new List<int> {5, 6};
		}
		else
		{
			takeOffNums = new List<int> {2, 4, 6};
		}
	}
	
	public bool IsTakeOffNum(int number)
	{
		return takeOffNums.Contains(number);
	}
	
	/// <summary>
	/// A face from 1 to 6 other than the previous one.
	/// </summary>
	public int GetARandomIndex(int previousIndex)
	{
		int index = Random.Range(1, 7);
		while (index == previousIndex)
		{
			index = Random.Range(1, 7);
		}
		return index;
	}
	
	public void UpdatePlaneSpeed(int speed)
	{
		if (players != null)
		{
			foreach (Player player in players)
			{
				foreach (PlaneController plane in player.planes)
				{
					plane.UpdatePlaneSpeed(speed);
				}
			}
		}
	}
	
	public string GetLeaderBoardId(string name)
	{
		return LeaderBoardPrefix + name;
	}
	#endregion
	
	#region game
	/// <summary>
	/// Starts the players' game: a new one (players in colour order, planes at their hangars) or
	/// the saved one; the first player, or the saved one, has the turn.
	/// </summary>
	public void InitGame(bool isRestore)
	{
		planesFlyingCount = 0;
		currentPlayerIndex = 0;
		finishedPlayers = new List<Player>();
		if (isRestore)
		{
			players = new List<Player>();
			int playerCount = PlayerPrefs.GetInt(PrefName.LastPlayerCount, 0);
			for (int i = 0; i < playerCount; i++)
			{
				Player player = new Player(i);
				players.Add(player);
				player.RestoreDetails(i);
				if (player.isFinished)
				{
					finishedPlayers.Add(player);
				}
			}
			currentPlayerIndex = PlayerPrefs.GetInt(PrefName.LastPlayerIndex, 0);
			difficulty = (Difficulty)PlayerPrefs.GetInt(PrefName.Difficulty, 0);
			SetTakeOffNumbers(PlayerPrefs.GetInt(PrefName.TakeOffNum, 3));
		}
		else
		{
			players.Sort(new PlayerComparer<Player>());
			foreach (Player player in players)
			{
				player.CreatePlanes(true);
			}
		}
		UpdateCurrentPlayerImage();
		
		// the restored turn starts as a new turn does
		if (isRestore && isCurrentPlayerHuman())
		{
			gameController.PulseDiceWithDelay(0.5f);
		}
		else if (isRestore)
		{
			gameController.AIAutoRollDice();
		}
	}
	
	/// <summary>
	/// The last game's planes leave the board and its counters are reset.
	/// </summary>
	public void CleanGame()
	{
		RemovePlanes();
		planesFlyingCount = 0;
	}
	
	public void CleanPlayers()
	{
		players = null;
		finishedPlayers = null;
		tempPlayers = null;
		currentPlayerIndex = 0;
	}
	
	/// <summary>
	/// The game is over: its planes leave the board; the players stay for the ranking.
	/// </summary>
	public void NotifyCleanGame()
	{
		status = GameStatus.ENDED;
		gameController.StopAllCoroutines();
		RemovePlanes();
	}
	
	private void RemovePlanes()
	{
		if (players != null)
		{
			foreach (Player player in players)
			{
				if (player.planes != null)
				{
					foreach (PlaneController plane in player.planes)
					{
						plane.ToBeKilled();
						Object.Destroy(plane.gameObject);
					}
				}
			}
		}
	}
	#endregion
	
	#region save and restore
	/// <summary>
	/// At the start of each turn: a copy of every player and of whose turn it is.
	/// </summary>
	public void SaveTempData()
	{
		if (tempPlayers == null || tempPlayers.Count != players.Count)
		{
			tempPlayers = new List<Player>();
			foreach (Player player in players)
			{
				tempPlayers.Add(new Player());
			}
		}
		for (int i = 0; i < players.Count; i++)
		{
			tempPlayers[i].Copy(players[i]);
		}
		tempPlayerIndex = currentPlayerIndex;
	}
	
	/// <summary>
	/// Saves the local game in progress as it was at the start of the turn; savePrefs writes the
	/// prefs at once. Nothing is saved when no local game runs.
	/// </summary>
	public void SaveData(bool savePrefs)
	{
		if (status == GameStatus.ENDED || MultiplayerUtil.GetInstance().isOnlineMultiplayer || tempPlayers == null)
		{
			return;
		}
		PlayerPrefs.SetInt(PrefName.LastPlayerCount, tempPlayers.Count);
		for (int i = 0; i < tempPlayers.Count; i++)
		{
			tempPlayers[i].SaveData(i);
		}
		PlayerPrefs.SetInt(PrefName.LastPlayerIndex, tempPlayerIndex);
		if (savePrefs)
		{
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// The saved game is gone, so Continue is disabled.
	/// </summary>
	public void CleanContinueStatus()
	{
		PlayerPrefs.DeleteKey(PrefName.LastPlayerIndex);
	}
	#endregion
	
	#region online
	/// <summary>
	/// My result, once a match: a win when I am the first to finish, else a loss. The ranking
	/// then shows the players' names.
	/// </summary>
	public void SaveAndSubmitOnlinePlayerStats()
	{
		MultiplayerUtil multiplayerUtil = MultiplayerUtil.GetInstance();
		Player me = multiplayerUtil.me;
		multiplayerUtil.RecordMyResult(finishedPlayers[0] == me ? me.OMAddWinCount : me.OMAddLossCount);
		hasSavedPlayerStats = true;
	}
	
	/// <summary>
	/// An online game ended: one more played today.
	/// </summary>
	public void OMUpdatePlayedTimes()
	{
		string today = MultiplayerUtil.Today();
		int times = 1;
		if (PlayerPrefs.GetString(PrefName.OnlineMPPlayedDate, string.Empty) == today)
		{
			times += PlayerPrefs.GetInt(PrefName.OnlineMPPlayedTimes, 0);
		}
		PlayerPrefs.SetString(PrefName.OnlineMPPlayedDate, today);
		PlayerPrefs.SetInt(PrefName.OnlineMPPlayedTimes, times);
	}
	
	/// <summary>
	/// My own connection was lost: a draw, or a loss when I paused the game lately; I am told and
	/// brought back to the main menu.
	/// </summary>
	public void DisconnectPlayer()
	{
		MultiplayerUtil multiplayerUtil = MultiplayerUtil.GetInstance();
		Player me = multiplayerUtil.me;
		multiplayerUtil.RecordMyResult(PrefsUtil.GetBool(PrefName.HasPausedRecently, false) ? me.OMAddLossCount : me.OMAddDrawCount);
		OMUpdatePlayedTimes();
		multiplayerUtil.isOnlineMultiplayer = false;
		NotifyCleanGame();
		gameController.menuManager.BringIn("GUIMainMenu");
		gameController.dialogMessage.SetMessageName("msg_you_disconnected");
		GUIUtil.GetInstance().ShowDialog(gameController.dialogMessage.gameObject);
	}
	#endregion
}
