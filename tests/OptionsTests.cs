/*
 * Drives one host through the single-player options and the local-game seats, then starts a second
 * host on the same prefs file to check that the saved choices come back. The first host is quit
 * before the second opens that file.
 */
using Xunit;

/// <summary>
/// The options of a single player or local game, the game they start, and the same choices
/// shown again next time.
/// </summary>
public class OptionsTests
{
	[Fact]
	public void OptionsStartTheChosenGameAndComeBackNextTime()
	{
		// Both hosts share this file, so what the first run saves is what the second run reads.
		string prefs = Host.NewPrefsFile();
		using (Host host = new Host(prefs))
		{
			// On a new prefs file the options open with the red plane and difficulty 1.
			string screen = host.Do("click GUIMainMenu BtnSinglePlayerClicked");
			Assert.Contains("enlarged GUIOptions/btnPlaneRed", screen);
			Assert.Contains("selected GUIOptions/radDiffculty1", screen);
			screen = host.Do("click GUIOptions BtnPlaneBlueClicked", "select radDiffculty3", "click GUIOptions BtnMoreClicked");
			Assert.Contains("dialog: DialogOptionsMore", screen);
			Assert.Contains("selected GUIOptions/radTakeOff1", screen);

			// only a 6 takes off now, so the computer's 2 does not
			screen = host.Do("select radTakeOff3", "click GUIOptions BtnMoreOkClicked", "dice 2", "click GUIOptions BtnStartClicked", "panel", "wait 3");
			Assert.Contains("player RED computer", screen);
			Assert.Contains("player BLUE human", screen);
			// 77 is red plane 0's home land (77 + colour 0 × 5 + plane 0, as SavedGame computes
			// it); the computer's 2 left it at home.
			Assert.Contains("plane RED 0: land 77, home", screen);
			Assert.Contains("turn BLUE", screen);

			// Returning to the main menu keeps the same process, so the local options below come
			// from this run.
			host.Do("click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked");
			screen = host.Do("click GUIMainMenu BtnMultiplayerClicked", "click GUIMultiplayerTypes BtnLocalStartClicked");
			Assert.Contains("selected GUIOptions/radRedA", screen);
			Assert.Contains("selected GUIOptions/radYellowN", screen);
			Assert.Contains("selected GUIOptions/radBlueH", screen);
			Assert.Contains("selected GUIOptions/radGreenN", screen);

			// two seats at least
			screen = host.Do("select radRedN", "click GUIOptions BtnStartClicked");
			Assert.Contains("less than 2 players", screen);
			Assert.Contains("game: ENDED", screen);
			screen = host.Do("select radYellowH", "select radGreenA", "click GUIOptions BtnStartClicked", "panel");
			Assert.Contains("player YELLOW human", screen);
			Assert.Contains("player GREEN computer", screen);
			Assert.DoesNotContain("player RED", screen);
			Assert.Contains("turn YELLOW", screen);
			// Quit waits for the host to exit and fails if it printed an exception.
			host.Quit();
		}
		using (Host host = new Host(prefs))
		{
			// a game started without opening more options keeps the saved take-off count
			host.Do("click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnStartClicked", "panel");
			string screen = host.Do("click Board BtnInGameSettingsClicked", "click DialogSettings BtnBackToMainMenuClicked", "click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnMoreClicked");
			Assert.Contains("enlarged GUIOptions/btnPlaneYellow", screen);
			Assert.Contains("selected GUIOptions/radDiffculty3", screen);
			// The take-off choice of 3 survived a game started without opening the more-options
			// dialog.
			Assert.Contains("selected GUIOptions/radTakeOff3", screen);
		}
	}
}
