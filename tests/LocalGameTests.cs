/*
 * Runs whole local games through the host, one process per test, and checks the printed screen
 * after each step. A test either starts a new game from the menus or writes a saved game with
 * SavedGame.Write into a prefs file and continues it, so the board begins right before the rule
 * under test. Each "dice" command fixes the value of the next roll, so every move and its
 * resulting land number is predictable. Host.Do appends a show and fails on any printed
 * "Exception:", so every step also checks that the game did not throw.
 */
using System.IO;
using Xunit;

/// <summary>
/// A local game on one device, played with fixed dice; saved games near a turning
/// point are continued as a user continues one.
/// </summary>
public class LocalGameTests
{
	/// <summary>
	/// Used only with a prefs file that holds a saved game; some tests send its two commands
	/// separately so that a dice command can go before them.
	/// </summary>
	private static readonly string[] continueGame = {"click GUIMainMenu BtnContinueClicked", "panel"};
	/// <summary>
	/// Starts a single-player game with the default options, as a first run with an empty prefs
	/// file shows them.
	/// </summary>
	private static readonly string[] singlePlayerGame = {"click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnStartClicked", "panel"};

	/// <summary>
	/// The click rolls with the fixed value, 1.5 s pass before the plane named by colour and index
	/// is picked, then the given seconds let the move and any follow-up play out before Do's show.
	/// </summary>
	private static string[] Move(int dice, string plane, float seconds)
	{
		return new string[] {"dice " + dice, "click Board TryToRollDice", "wait 1.5", "plane " + plane, "wait " + seconds};
	}

	/// <summary>
	/// For a roll where no plane is picked, e.g. when no plane can take off and the turn simply
	/// passes.
	/// </summary>
	private static string[] Roll(int dice, float seconds)
	{
		return new string[] {"dice " + dice, "click Board TryToRollDice", "wait " + seconds};
	}

	[Fact]
	public void SinglePlayerGameTakesOffOnlyOnATakeOffNumberGivesABonusRollOnSixAndJumpsFour()
	{
		using (Host host = new Host())
		{
			// The radio name is spelled as the scene spells it.
			host.Do("click GUIMainMenu BtnSinglePlayerClicked", "select radDiffculty2", "click GUIOptions BtnStartClicked", "panel");
			// A 3 is asserted to leave RED 0 on its home land 77 and pass the turn to the
			// computer.
			string screen = host.Do(Roll(3, 3));
			Assert.Contains("turn BLUE", screen);
			Assert.Contains("plane RED 0: land 77, home", screen);
			// No new dice command is sent, and BLUE 0 is still asserted to be at home on 87 when
			// the turn comes back.
			screen = host.Do("wait 3");
			Assert.Contains("turn RED", screen);
			Assert.Contains("plane BLUE 0: land 87, home", screen);

			// A 6 takes RED 0 off to land 76 and, as a six, leaves the turn with RED.
			screen = host.Do(Move(6, "RED 0", 3));
			Assert.Contains("plane RED 0: land 76, on the way", screen);
			Assert.Contains("turn RED", screen);

			// 76 to 0 to 1, RED's colour: four more to 5; then the computer takes off on its 2
			screen = host.Do(Move(2, "RED 0", 8));
			Assert.Contains("plane RED 0: land 5, on the way", screen);
			Assert.Contains("plane BLUE 0: land 86, on the way", screen);
			Assert.Contains("turn RED", screen);
		}
	}

	[Fact]
	public void FlightCrashesInTheCrossedLaneAndALandingCrashesWhatStandsThere()
	{
		// RED 0 stands on 13 and RED 1 on 25; BLUE 0 stands on 66 and BLUE 1 on 27.
		string prefs = SavedGame.Write(0, 0, "RED human 13 25 home home", "BLUE human 66 27 home home");
		using (Host host = new Host(prefs))
		{
			host.Do(continueGame);
			// 13 + 4 is RED's flight land: across to 29, over BLUE's lane land 66
			string screen = host.Do(Move(4, "RED 0", 5));
			Assert.Contains("plane RED 0: land 29, on the way", screen);
			// BLUE 0, which stood on 66 in the crossed lane, is back on its home land 87.
			Assert.Contains("plane BLUE 0: land 87, home", screen);
			Assert.Contains("turn BLUE", screen);

			// BLUE 1 goes 27 + 1 = 28, so RED 1's 25 + 3 = 28 lands on it and sends it home to 88;
			// BLUE's two planes have different home lands, 87 and 88.
			host.Do(Move(1, "BLUE 1", 4));
			screen = host.Do(Move(3, "RED 1", 5));
			Assert.Contains("plane RED 1: land 28, on the way", screen);
			Assert.Contains("plane BLUE 1: land 88, home", screen);
		}
	}

	[Fact]
	public void BounceThreeSixesArrivalWinDialogAndFinishedPlayersSkipped()
	{
		// RED has three planes arrived and its last on 55; BLUE has every plane at home.
		string prefs = SavedGame.Write(0, 2, "RED human arrived arrived arrived 55", "YELLOW human 30 home home home", "BLUE human home home home home");
		using (Host host = new Host(prefs))
		{
			host.Do(continueGame);
			// A 4 from 55 is asserted to end on 55 again: the plane passes the end and comes back.
			string screen = host.Do(Move(4, "RED 3", 4));
			Assert.Contains("plane RED 3: land 55, on the way", screen);
			Assert.Contains("turn YELLOW", screen);

			// Two sixes in a row keep YELLOW's turn; the third six, rolled without picking a
			// plane, shows the msg6x3 image and sends YELLOW 0 home to 82.
			host.Do(Move(6, "YELLOW 0", 5));
			screen = host.Do(Move(6, "YELLOW 0", 5));
			Assert.Contains("plane YELLOW 0: land 46, on the way", screen);
			screen = host.Do(Roll(6, 1.5f));
			Assert.Contains("image GUIHUD/msg6x3", screen);
			Assert.Contains("plane YELLOW 0: land 82, home", screen);

			// After the three-sixes turn, BLUE rolls a 3 with all planes at home and the turn
			// passes on to RED.
			host.Do("wait 4");
			host.Do(Roll(3, 3));
			// A 2 from 55 brings RED's last plane to 80, arrived, which finishes RED and opens the
			// win dialog.
			screen = host.Do(Move(2, "RED 3", 4));
			Assert.Contains("dialog: DialogPlayerWin", screen);
			Assert.Contains("image DialogPlayerWin/imgWinner: _Planes/plane_red", screen);
			Assert.Contains("player RED human finished", screen);
			Assert.Contains("plane RED 3: land 80, arrived", screen);

			host.Do("click DialogPlayerWin BtnContinueClicked");
			// YELLOW and BLUE each roll a 3; the turn is asserted to be YELLOW's again, so
			// finished RED is skipped.
			host.Do(Roll(3, 3));
			screen = host.Do(Roll(3, 3));
			Assert.Contains("game: RUNNING, turn YELLOW", screen);
			Assert.DoesNotContain("dialog:", screen);
		}
	}

	[Fact]
	public void APlayerFinishingEndsTheGameWithItsRankingCountsAndEveryEighthARateNowDialog()
	{
		// The appended count of 7 makes this finish the eighth, which is the count the rate dialog
		// asks on and quotes.
		string prefs = SavedGame.Write(0, 0, "RED human arrived arrived arrived 55", "BLUE computer home home home home");
		File.AppendAllText(prefs, "i\tFinishedTimes\t7\n");
		using (Host host = new Host(prefs))
		{
			host.Do(continueGame);
			string screen = host.Do(Move(2, "RED 3", 4));
			Assert.Contains("panel: GUIRanking", screen);
			Assert.Contains("image GUIRanking/imgWinner1: _Planes/plane_red", screen);
			Assert.Contains("image GUIRanking/imgWinner2: _Planes/plane_blue", screen);
			Assert.Contains("dialog: DialogRateNow", screen);
			Assert.Contains("label DialogRateNow/txtMessage: You have finished 8 games!", screen);
			Assert.Contains("game: ENDED", screen);
			screen = host.Do("panel GUIMainMenu");
			Assert.Contains("disabled GUIMainMenu/btnContinue", screen);
			host.Quit();
			string saved = File.ReadAllText(prefs);
			Assert.Contains("i\tFinishedTimes\t8", saved);
			Assert.Contains("i\tPlayerWinTimes\t1", saved);
			// In MenuTests a LastPlayerId key is what enables Continue, so its absence matches the
			// disabled button asserted above.
			Assert.DoesNotContain("LastPlayerId", saved);
		}

		// a computer finishes first of three: the win dialog, then End game
		prefs = SavedGame.Write(2, 0, "RED human 40 home home home", "YELLOW computer home home home home", "BLUE computer arrived arrived arrived 67");
		using (Host host = new Host(prefs))
		{
			// The dice command is sent before Continue so the computer's first roll is fixed:
			// BLUE's last plane goes from 67 with a 2.
			host.Do("dice 2");
			string screen = host.Do(continueGame[0], continueGame[1], "wait 5");
			Assert.Contains("dialog: DialogPlayerWin", screen);
			Assert.Contains("image DialogPlayerWin/imgWinner: _Planes/plane_blue", screen);
			screen = host.Do("click DialogPlayerWin BtnEndGameClicked", "wait 0.5");
			Assert.Contains("image GUIRanking/imgWinner1: _Planes/plane_blue", screen);
			Assert.DoesNotContain("imgWinner2", screen);
			Assert.DoesNotContain("dialog:", screen);
			Assert.Contains("disabled GUIMainMenu/btnContinue", host.Do("panel GUIMainMenu"));
			host.Quit();
			// A computer won, so the loss count rises to 1.
			Assert.Contains("i\tPlayerLossTimes\t1", File.ReadAllText(prefs));
		}

		// a computer finishes on a 6: after the win dialog's Continue the next player has the turn
		prefs = SavedGame.Write(2, 1, "RED human 40 home home home", "YELLOW computer home home home home", "BLUE computer arrived arrived arrived 23");
		using (Host host = new Host(prefs))
		{
			// The saved turn belongs to BLUE, which finishes on this 6; the test checks that the
			// bonus roll does not keep BLUE's turn after the dialog.
			host.Do("dice 6");
			string screen = host.Do(continueGame[0], continueGame[1], "wait 10");
			Assert.Contains("dialog: DialogPlayerWin", screen);
			screen = host.Do("click DialogPlayerWin BtnContinueClicked", "wait 6");
			Assert.Contains("game: RUNNING, turn RED", screen);
		}
	}

	[Fact]
	public void ComputerChoosesItsPlaneByDifficulty()
	{
		// EASY takes off on a take-off number rather than bring a plane to its end
		Assert.Contains("plane BLUE 3: land 86, on the way", ComputerMoves(0, 2, "BLUE computer 40 31 67 home"));
		// NORMAL scores both planes alike and takes the first; HARD moves the one RED is close behind
		Assert.Contains("plane BLUE 0: land 41, on the way", ComputerMoves(1, 1, "BLUE computer 40 31 home home"));
		Assert.Contains("plane BLUE 1: land 32, on the way", ComputerMoves(2, 1, "BLUE computer 40 31 home home"));
		// NORMAL leaves a plane on the first land of its lane that this roll cannot bring to the end
		Assert.Contains("plane YELLOW 1: land 23, on the way", ComputerMoves(1, 3, "YELLOW computer 58 20 home home"));
	}

	/// <summary>
	/// RED's plane on 28 is the one HARD reacts to: 3 lands behind BLUE's plane on 31. The 4 s wait
	/// lets the computer roll and move before the show.
	/// </summary>
	private static string ComputerMoves(int difficulty, int dice, string computer)
	{
		string prefs = SavedGame.Write(1, difficulty, "RED human 28 home home home", computer);
		using (Host host = new Host(prefs))
		{
			return host.Do("dice " + dice, continueGame[0], continueGame[1], "wait 4");
		}
	}

	[Fact]
	public void InGameSettingsChangeZoomSoundAndSpeedThenContinueOrGoBackSaved()
	{
		using (Host host = new Host())
		{
			host.Do(singlePlayerGame);
			string screen = host.Do("click Board BtnInGameSettingsClicked");
			Assert.Contains("dialog: DialogSettings", screen);
			Assert.Contains("game: PAUSED", screen);
			// Both zoom toggles start at 0 with an empty prefs file.
			Assert.Contains("toggle DialogSettings/chkEnableZoom: 0", screen);
			Assert.Contains("toggle DialogSettings/chkAutoZoomOut: 0", screen);

			screen = host.Do("click DialogSettings ChkAutoZoomOutClicked", "click DialogSettings BtnAudioClicked", "click DialogSettings BtnSpeedClicked", "click DialogSettings ChkEnableZoomClicked");
			Assert.Contains("toggle DialogSettings/chkEnableZoom: 1", screen);
			Assert.Contains("toggle DialogSettings/btnAudio: 1", screen);
			Assert.Contains("toggle DialogSettings/btnSpeed: 1", screen);
			Assert.Contains("sound off", screen);

			screen = host.Do("click DialogSettings BtnContinueClicked", "tap ImgBoard", "tap ImgBoard", "wait 1");
			Assert.Contains("game: RUNNING", screen);
			Assert.DoesNotContain("dialog:", screen);
			// With the default settings the same two taps give size 240 in the camera test; here
			// the size stays at 480.
			Assert.Contains("size 480", screen);
			// the fast planes take off in 0.7 s instead of 1 s, so the turn has passed
			Assert.Contains("turn BLUE", host.Do(Move(2, "RED 0", 1.4f)));

			// Back to the main menu keeps a saved game, so Continue is not disabled, and the prefs
			// file is read while the host still runs, so the speed setting was written before
			// quit.
			screen = host.Do("wait 5", "click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			Assert.Contains("panel: GUIMainMenu", screen);
			Assert.DoesNotContain("disabled GUIMainMenu/btnContinue", screen);
			Assert.Contains("i\tSpeed\t1", File.ReadAllText(host.PrefsFile));
		}
	}

	[Fact]
	public void ContinueRestoresTheSavedGameAfterTheMenuAndAfterTheProgramWasClosed()
	{
		// One prefs file is shared by both hosts, so the second start sees only what the first
		// saved.
		string prefs = Host.NewPrefsFile();
		using (Host host = new Host(prefs))
		{
			host.Do(singlePlayerGame);
			host.Do(Move(6, "RED 0", 3));
			host.Do("click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			string screen = host.Do(continueGame);
			Assert.Contains("plane RED 0: land 76, on the way", screen);
			Assert.Contains("game: RUNNING, turn RED", screen);
			host.Quit();
		}
		using (Host host = new Host(prefs))
		{
			host.Do(continueGame);
			// the restored turn starts: the dice rolls and the plane moves
			string screen = host.Do(Move(3, "RED 0", 3));
			// From 76 the next lands are 0, 1 and 2, so a 3 ends on 2.
			Assert.Contains("plane RED 0: land 2, on the way", screen);
		}
	}

	[Fact]
	public void BoardCameraZoomsOnDoubleTapPinchesDragsAndZoomsOutBeforeAMove()
	{
		using (Host host = new Host())
		{
			host.Do(singlePlayerGame);
			// Two taps zoom to size 240 centred on 0, 0.
			Assert.Contains("camera: 0, 0, size 240", host.Do("tap ImgBoard", "tap ImgBoard", "wait 1.5"));
			// Each pointer pixel moves the camera half a unit the other way at size 240: 100 and
			// 60 become -50 and -30.
			Assert.Contains("camera: -50, -30, size 240", host.Do("drag 100 60"));
			// zooming out brings back only the axis out of bounds
			Assert.Contains("camera: -225, -30, size 300", host.Do("drag 400 0", "pinch in 3", "wait 0.5"));
			Assert.Contains("size 480", host.Do("pinch in"));
			Assert.Contains("size 240", host.Do("pinch out"));
			// A move zooms back out to size 480 and re-centres the camera.
			Assert.Contains("camera: 0, 0, size 480", host.Do(Move(6, "RED 0", 2)));
		}
	}
}
