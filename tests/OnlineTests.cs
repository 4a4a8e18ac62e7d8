/*
 * Drives two or four game hosts against one relay process that each test starts, steering each
 * host with scripted commands and checking the text screens they return. A host's game clock only
 * moves inside its own Do call. So after one host acts, Then gives the relay time to pass the
 * messages on and runs the other host for as many seconds, letting both boards reach the same
 * state before they are compared. Some tests seed or read back the prefs file to check stats and
 * limits kept between runs, and they quit a host before reading back what it stored.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>
/// Online play for 2 or 4 through the relay: the checks before matchmaking, colours,
/// turns, crashes and player stats on every member, the turn timer, leaving and lost connections,
/// and the results kept.
/// </summary>
public class OnlineTests
{
	/// <summary>
	/// Dialog text a host shows when it is dropped from an online game, whether by the turn timer
	/// or by the relay going away.
	/// </summary>
	private const string Disconnected = "label DialogMessage/lblMessage: You have been disconnected from the online game.";

	/// <summary>
	/// The relay on a free port, killed at the end.
	/// </summary>
	private sealed class Relay : IDisposable
	{
		/// <summary>
		/// The relay server process, owned by this object and ended by Stop or Dispose.
		/// </summary>
		private readonly Process process;
		/// <summary>
		/// Address the relay reported on start, handed to each host as its GAMECENTER_SERVER.
		/// </summary>
		public readonly string Server;

		public Relay()
		{
			// Port 0 lets the operating system pick a free port; the server's DLL is looked for
			// beside the test assembly.
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameCenterServer.dll") + "\" 127.0.0.1:0");
			info.RedirectStandardOutput = true;
			info.UseShellExecute = false;
			// Output is redirected so the address can be read from the server's first line.
			process = Process.Start(info);
			// The first line is "listening on " plus the address; ReadLine blocks until the server
			// prints it, so the hosts are started only after that.
			Server = process.StandardOutput.ReadLine().Replace("listening on ", "");
		}

		public void Stop()
		{
			// Stop can run twice, since the lost-connection test calls it before Dispose; the
			// HasExited check skips killing a process that has already ended.
			if (!process.HasExited)
			{
				process.Kill();
				// Waiting makes the test's next step run only after the relay is gone.
				process.WaitForExit();
			}
		}

		public void Dispose()
		{
			// Stop comes first so the process is ended before its handle is released.
			Stop();
			process.Dispose();
		}
	}

	private static Host Start(Relay relay, string player, string prefsFile = null)
	{
		// Settings reach the host as NAME=value strings: the signed-in player name and the relay's
		// address.
		return new Host(prefsFile, "GAMECENTER_PLAYER=" + player, "GAMECENTER_SERVER=" + relay.Server);
	}

	private static string Join(Host host, int players = 2)
	{
		// Opens Multiplayer, then picks the 2- or 4-player match; the returned screen shows where
		// the join led, such as the loading panel or a dialog.
		string screen = host.Do("click GUIMainMenu BtnMultiplayerClicked", "click GUIMultiplayerTypes BtnMP" + players + "PlayerClicked");
		// The short pause spaces out joins so the relay gets them in the order the test makes
		// them; the four-player test expects colours in that order.
		Thread.Sleep(100);
		return screen;
	}

	/// <summary>
	/// Gives the relay a moment, then runs the host's game that many seconds.
	/// </summary>
	private static string Then(Host host, int seconds)
	{
		// This is real time, not game time: messages another host has just sent must reach the
		// relay and this host before its game runs.
		Thread.Sleep(300);
		return host.Do("wait " + seconds);
	}

	/// <summary>
	/// Ann's seeded stats (3 wins, 2 draws, 1 loss) must show on bob's side, and every roll, bonus
	/// roll, move and capture on one host must match on the other. Each Do on the moving host is
	/// followed by Then on the other with the same seconds.
	/// </summary>
	[Fact]
	public void TwoPlayersSeeEachOthersRollsMovesCrashesAndStats()
	{
		string annPrefs = Host.NewPrefsFile();
		File.WriteAllText(annPrefs, "i\tOMPlayerWinTimes\t3\ni\tOMPlayerDrawTimes\t2\ni\tOMPlayerLossTimes\t1\n");
		using (Relay relay = new Relay())
		using (Host ann = Start(relay, "ann", annPrefs))
		using (Host bob = Start(relay, "bob"))
		{
			Join(ann);
			Join(bob);
			string screen = ann.Do("wait 1", "dice 6", "click Board TryToRollDice", "wait 2");
			Assert.Contains("label GUIHUD/lblPlayerNameRed: Me", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameBlue: bob", screen);
			screen = Then(bob, 1);
			Assert.Contains("label GUIHUD/lblPlayerNameRed: ann", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameBlue: Me", screen);
			Assert.Contains("game: RUNNING, turn RED, dice 6", screen);
			Assert.Contains("image GUIHUD/msgBonusRoll", screen);
			// The 6 takes RED's plane 0 off; both boards then show it on land 76.
			ann.Do("plane RED 0", "wait 5");
			Assert.Contains("plane RED 0: land 76, on the way", Then(bob, 5));
			// 6: to land 5 and the jump to 9; then 4: to 13, the jump to 17 and the flight to 29
			ann.Do("click Board TryToRollDice", "wait 2");
			Then(bob, 1);
			ann.Do("plane RED 0", "wait 6");
			Then(bob, 6);
			ann.Do("dice 4", "click Board TryToRollDice", "wait 2");
			Then(bob, 1);
			// Without a 6 there is no bonus roll, so after this move ann's own screen already
			// shows BLUE's turn.
			Assert.Contains("game: RUNNING, turn BLUE", ann.Do("plane RED 0", "wait 6"));
			screen = Then(bob, 6);
			Assert.Contains("game: RUNNING, turn BLUE, dice 4", screen);
			Assert.Contains("plane RED 0: land 29, on the way", screen);

			// The info pop-up for RED on bob's host shows the stats seeded in ann's prefs, so they
			// reached bob through the relay.
			screen = bob.Do("tap BtnPlayerInfoRed", "wait 0.4");
			Assert.Contains("label GUIHUD/lblPlayerInfoWin: Win: 3", screen);
			Assert.Contains("label GUIHUD/lblPlayerInfoDraw: Draw: 2", screen);
			Assert.Contains("label GUIHUD/lblPlayerInfoLoss: Loss: 1", screen);
			bob.Do("dice 6", "click Board TryToRollDice", "wait 2");
			screen = Then(ann, 1);
			Assert.Contains("game: RUNNING, turn BLUE, dice 6", screen);
			Assert.Contains("image GUIHUD/msgBonusRoll", screen);
			bob.Do("plane BLUE 0", "wait 5");
			Then(ann, 5);
			bob.Do("dice 4", "click Board TryToRollDice", "wait 2");
			Then(ann, 1);
			// BLUE lands on RED's plane at 29: it goes home on both, and the turn is RED's again
			string bobScreen = bob.Do("plane BLUE 0", "wait 6");
			string annScreen = Then(ann, 6);
			// Each side reports its own count: the eater's host one score, the eaten player's host
			// the other.
			Assert.Contains("Game Center: score 1 reported to flyingchess.number_of_eaten_pieces", bobScreen);
			Assert.Contains("Game Center: score 1 reported to flyingchess.number_of_pieces_being_eaten", annScreen);
			foreach (string board in new[] { bobScreen, annScreen })
			{
				Assert.Contains("game: RUNNING, turn RED, dice 4", board);
				Assert.Contains("plane RED 0: land 77, home", board);
				Assert.Contains("plane BLUE 0: land 29, on the way", board);
			}
		}
	}

	/// <summary>
	/// A host started without GAMECENTER_PLAYER gets the sign-in message and never reaches the
	/// loading panel. The other prefs record today's free online game as used (today's date, times
	/// 1), but with LimitOnlineMP 0 the loading panel still opens with no DialogUnlimitedOnlineMP.
	/// </summary>
	[Fact]
	public void MatchmakingNeedsASignedInPlayerAndTheDailyFreeGameUnlessUnlimited()
	{
		string prefs = Host.NewPrefsFile();
		// DateTime.Now with yyyy-MM-dd and the invariant culture gives today's local date in a
		// fixed form, whatever the machine's culture.
		File.WriteAllText(prefs, "i\tHasAds\t0\ni\tLimitOnlineMP\t0\ns\tOnlineMPPlayedDate\t"
			+ DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\ni\tOnlineMPPlayedTimes\t1\n");
		using (Relay relay = new Relay())
		using (Host nobody = new Host(null, "GAMECENTER_SERVER=" + relay.Server))
		using (Host unlimited = Start(relay, "ann", prefs))
		{
			string screen = Join(nobody);
			Assert.Contains("dialog: DialogMessage", screen);
			Assert.Contains("label DialogMessage/lblMessage: Please sign in to Game Center to use rankings and online play.", screen);
			Assert.DoesNotContain("GUIOMLoading", screen);
			screen = Join(unlimited);
			Assert.Contains("panel: GUIOMLoading", screen);
			Assert.DoesNotContain("DialogUnlimitedOnlineMP", screen);
		}
	}

	/// <summary>
	/// RED (ann) does nothing: the timer plays her turns and marks her name with "(zzz.zz..)", and
	/// after her sixth idle turn she is dropped and bob wins.
	/// </summary>
	[Fact]
	public void TheTimerRollsAndMovesForAnIdlePlayerAndDropsItAfterSixIdleTurns()
	{
		using (Relay relay = new Relay())
		using (Host ann = Start(relay, "ann"))
		using (Host bob = Start(relay, "bob"))
		{
			Join(ann);
			Join(bob);
			// bob cannot take off with 3, so his idle turns end at the roll
			bob.Do("dice 3");
			// After 22 s the timer has not yet acted: the turn is still RED's, with the dice set
			// to 2.
			string screen = ann.Do("dice 2", "wait 22");
			Assert.Contains("game: RUNNING, turn RED, dice 2", screen);
			screen = Then(bob, 1);
			Assert.Contains("game: RUNNING, turn RED, dice 2", screen);
			// Bob's screen has no lblTimer while it is RED's turn.
			Assert.DoesNotContain("lblTimer", screen);
			// By 45 s in all, the timer has acted for ann and plane 0 stands on land 76.
			screen = ann.Do("wait 23");
			Assert.Contains("plane RED 0: land 76, on the way", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameRed: Me (zzz.zz..)", screen);
			screen = Then(bob, 5);
			Assert.Contains("game: RUNNING, turn BLUE", screen);
			Assert.Contains("plane RED 0: land 76, on the way", screen);
			// Each pass runs bob's idle turn on his host, then 50 s on ann's for that turn and
			// RED's next one; the disconnect dialog must appear on the sixth idle turn and no
			// earlier.
			for (int turn = 2; turn <= 6; turn++)
			{
				bob.Do("wait 25");
				screen = Then(ann, 50);
				Assert.Equal(turn == 6, screen.Contains(Disconnected));
			}
			// screen still holds ann's last screen, where the drop has taken her back to the main
			// menu.
			Assert.Contains("panel: GUIMainMenu", screen);
			screen = Then(bob, 1);
			// On bob's side, ann's leaving ends the game with him first in the ranking.
			Assert.Contains("Game Center: player G:ann left", screen);
			Assert.Contains("label GUIRanking/lblWinner1: bob", screen);
		}
	}

	/// <summary>
	/// Bob leaves through the in-game settings: he loses, ann wins and gets the online win
	/// reported, and both use up today's free online game. Bob's prefs also hold a saved local game
	/// (RED human with one plane on land 10, BLUE computer), which is still there afterward.
	/// </summary>
	[Fact]
	public void WhoLeavesLosesTheOtherWinsAndTheDailyFreeGameIsUsedUp()
	{
		using (Relay relay = new Relay())
		using (Host ann = Start(relay, "ann"))
		using (Host bob = Start(relay, "bob", SavedGame.Write(0, 0, "RED human 10 home home home", "BLUE computer home home home home")))
		{
			Join(ann);
			Join(bob);
			ann.Do("wait 1");
			string screen = bob.Do("wait 1", "click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			Assert.Contains("panel: GUIMainMenu", screen);
			screen = Then(ann, 1);
			Assert.Contains("Game Center: player G:bob left", screen);
			Assert.Contains("Game Center: score 1 reported to flyingchess.online_win_count", screen);
			Assert.Contains("panel: GUIRanking", screen);
			Assert.Contains("label GUIRanking/lblWinner1: ann", screen);
			// With the free game used up and the limit that a first start sets, a second try opens
			// DialogUnlimitedOnlineMP.
			screen = ann.Do("click GUIRanking BtnOkClicked", "panel GUIMainMenu", "click GUIMainMenu BtnMultiplayerClicked", "click GUIMultiplayerTypes BtnMP2PlayerClicked");
			Assert.Contains("dialog: DialogUnlimitedOnlineMP", screen);
			// bob's saved game goes on as a local one: the turn passes to its computer
			screen = bob.Do("click GUIMainMenu BtnContinueClicked", "panel", "dice 3", "click Board TryToRollDice", "wait 1.5", "plane RED 0", "wait 5");
			Assert.Contains("game: RUNNING, turn BLUE", screen);
			// Quitting writes the prefs files read below.
			ann.Quit();
			bob.Quit();
			string annPrefs = File.ReadAllText(ann.PrefsFile);
			string bobPrefs = File.ReadAllText(bob.PrefsFile);
			// Each host ends with one result and one online game played today.
			Assert.Contains("i\tOMPlayerWinTimes\t1", annPrefs);
			Assert.Contains("i\tOnlineMPPlayedTimes\t1", annPrefs);
			Assert.Contains("i\tOMPlayerLossTimes\t1", bobPrefs);
			Assert.Contains("i\tOnlineMPPlayedTimes\t1", bobPrefs);
		}
	}

	/// <summary>
	/// Ann paused and resumed just before the relay stops, so the lost connection counts as her
	/// loss; bob, who did not pause, gets a draw. Both hosts show the connection loss, return to
	/// the main menu and show the disconnect dialog.
	/// </summary>
	[Fact]
	public void ALostConnectionIsADrawOrALossForWhoPausedLately()
	{
		using (Relay relay = new Relay())
		using (Host ann = Start(relay, "ann"))
		using (Host bob = Start(relay, "bob"))
		{
			Join(ann);
			Join(bob);
			ann.Do("wait 1", "pause", "resume");
			bob.Do("wait 1");
			// Killing the relay process drops both connections at once.
			relay.Stop();
			Thread.Sleep(300);
			foreach (Host host in new[] { ann, bob })
			{
				string screen = host.Do("wait 3");
				Assert.Contains("Game Center: connection lost", screen);
				Assert.Contains("panel: GUIMainMenu", screen);
				Assert.Contains(Disconnected, screen);
				host.Quit();
			}
			string bobPrefs = File.ReadAllText(bob.PrefsFile);
			Assert.Contains("i\tOMPlayerLossTimes\t1", File.ReadAllText(ann.PrefsFile));
			Assert.Contains("i\tOMPlayerDrawTimes\t1", bobPrefs);
			// Only a draw: bob's prefs must hold no loss at all.
			Assert.DoesNotContain("OMPlayerLossTimes", bobPrefs);
		}
	}

	/// <summary>
	/// Colours go by join order, and a player who leaves is skipped so the others play on.
	/// </summary>
	[Fact]
	public void FourPlayersGetAllColoursAndPlayOnWithoutThoseWhoLeave()
	{
		using (Relay relay = new Relay())
		using (Host ann = Start(relay, "ann"))
		using (Host bob = Start(relay, "bob"))
		using (Host cat = Start(relay, "cat"))
		using (Host dan = Start(relay, "dan"))
		{
			foreach (Host host in new[] { ann, bob, cat, dan })
			{
				Join(host, 4);
			}
			string screen = Then(dan, 1);
			Assert.Contains("label GUIHUD/lblPlayerNameRed: ann", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameYellow: bob", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameBlue: cat", screen);
			Assert.Contains("label GUIHUD/lblPlayerNameGreen: Me", screen);
			// YELLOW leaves during RED's turn: RED's roll passes the turn to BLUE
			bob.Do("wait 1", "click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			Thread.Sleep(300);
			// A 3 takes no plane off and gives no bonus roll, so the turn passes on, skipping the
			// departed YELLOW.
			ann.Do("wait 1", "dice 3", "click Board TryToRollDice", "wait 3");
			foreach (Host host in new[] { cat, dan })
			{
				Assert.Contains("game: RUNNING, turn BLUE, dice 3", Then(host, 3));
			}
			// BLUE leaves during its own turn: the turn goes to GREEN and the game goes on
			cat.Do("click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			foreach (Host host in new[] { ann, dan })
			{
				screen = Then(host, 1);
				Assert.Contains("Game Center: player G:cat left", screen);
				Assert.Contains("game: RUNNING, turn GREEN", screen);
			}
			// screen is dan's, whose GREEN turn it now is; unlike bob's screen during RED's turn
			// in the timer test, it shows lblTimer.
			Assert.Contains("label GUIHUD/lblTimer", screen);
		}
	}
}
