using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins Game Center's match reports to the game: a full match starts an online game, a member
/// leaving is skipped, and my own connection lost disconnects me.
/// </summary>
public class GameCenterController : MonoBehaviour
{
	#region component
	public UIPanelManager menuManager;
	public GameController gameController;
	public GameObject guiHUD;
	public GameObject guiOMLoading;
	#endregion
	
	#region local data
	private GameUtil gameUtil;
	private MultiplayerUtil multiplayerUtil;
	private bool hasInitialized;
	
	/// <summary>
	/// The colours by the match's order: two players are RED and BLUE, four all of them.
	/// </summary>
	private static readonly MyColour[] twoPlayerColours = {MyColour.RED, MyColour.BLUE};
	private static readonly MyColour[] fourPlayerColours = {MyColour.RED, MyColour.YELLOW, MyColour.BLUE, MyColour.GREEN};
	#endregion
	
	#region initialize
	public void InitGameCenter()
	{
		if (!hasInitialized)
		{
			gameUtil = GameUtil.GetInstance();
			multiplayerUtil = MultiplayerUtil.GetInstance();
			GameCenterMultiplayerBinding.matchFound += MatchFound;
			GameCenterMultiplayerBinding.playerLeft += PlayerLeft;
			GameCenterMultiplayerBinding.connectionLost += ConnectionLost;
			hasInitialized = true;
		}
	}
	#endregion
	
	#region match events
	/// <summary>
	/// Builds the players in the match's order, tells the others my counts and starts the game.
	/// </summary>
	private void MatchFound(string[] playerIds, string[] aliases)
	{
		MyColour[] colours = playerIds.Length == 2 ? twoPlayerColours : fourPlayerColours;
		List<Player> players = new List<Player>();
		for (int i = 0; i < playerIds.Length; i++)
		{
			Player player = new Player(playerIds[i], aliases[i]);
			player.colour = colours[i];
			players.Add(player);
			if (multiplayerUtil.IsMe(player.ID))
			{
				multiplayerUtil.SetMe(player);
			}
		}
		
		gameUtil.CleanGame();
		gameUtil.CleanPlayers();
		gameUtil.players = players;
		// every member plays by the same take-off numbers
		gameUtil.SetTakeOffNumbers(3);
		
		OMMessage message = new OMMessage(multiplayerUtil.MyPlayerId);
		message.AddInteger("win_count", multiplayerUtil.me.winCount);
		message.AddInteger("draw_count", multiplayerUtil.me.drawCount);
		message.AddInteger("loss_count", multiplayerUtil.me.lossCount);
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Board", "PlayerInfoReceivedResponse", message.ToString(), true);
		
		guiOMLoading.SetActiveRecursively(false);
		guiHUD.SetActiveRecursively(true);
		gameController.StartGame(true);
	}
	
	/// <summary>
	/// The player who left is skipped; when I alone remain, I win.
	/// </summary>
	private void PlayerLeft(string playerId)
	{
		if (!multiplayerUtil.isOnlineMultiplayer || gameUtil.status == GameStatus.ENDED)
		{
			return;
		}
		Player player = gameUtil.players.Find(p => p.ID == playerId);
		if (player == null)
		{
			return;
		}
		player.hasDisconnected = true;
		
		if (gameUtil.players.FindAll(p => !p.hasDisconnected).Count == 1)
		{
			gameUtil.AddToFinishedPlayer(multiplayerUtil.me);
			gameUtil.SaveAndSubmitOnlinePlayerStats();
			gameUtil.OMUpdatePlayedTimes();
			gameUtil.NotifyCleanGame();
			guiHUD.SetActiveRecursively(false);
			menuManager.BringIn("GUIRanking");
		}
		else if (player == gameUtil.CurrentPlayer)
		{
			gameController.SwtichPlayer(gameUtil.GetNextPlayerId());
		}
	}
	
	private void ConnectionLost()
	{
		if (multiplayerUtil.isOnlineMultiplayer && gameUtil.status != GameStatus.ENDED)
		{
			gameController.DisconnectMeWithDelay();
		}
	}
	#endregion
}
