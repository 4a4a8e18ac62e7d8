/*
 * Checks the menus, the statistics, the language switch, the rules page, the shop and the dialogs
 * by driving the host and matching its printed screens. Expected texts are read from the game's
 * language database, a tab-separated file with one key per line followed by one column per
 * language, so the assertions follow the database rather than copied strings. Persistence is
 * checked by writing prefs lines before a start, restarting a host on the same file and reading
 * the file after quit. Sign-in state comes only from the GAMECENTER_PLAYER setting a test passes,
 * since Host removes it otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The main menu, statistics, language, rules, about us, the shop and the
/// dialogs, run through the host as a user runs them. Expected texts come from the language
/// database the game reads (0 English, 1 Traditional, 2 Simplified Chinese). DialogFullVersion is
/// shown as a button of the scene shows it (`panel DialogFullVersion`).
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The path climbs from the test build folder to the source tree, so the tests read the same
	/// database the game ships.
	/// </summary>
	private static readonly string[] database = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../src/Resources/language_database.txt"));
	/// <summary>
	/// Same yyyy-MM-dd form as the stored OnlineMPPlayedDate values these tests write.
	/// </summary>
	private static readonly string today = DateTime.Now.ToString("yyyy-MM-dd");

	[Fact]
	public void MainMenuKeepsTheMuteEnablesContinueWithASavedGameAndLeadsToLinksRankingAndMenus()
	{
		string prefs = Host.NewPrefsFile();
		using (Host host = new Host(prefs))
		{
			// No GAMECENTER_PLAYER is set, so Ranking shows the sign-in message instead of the
			// leaderboard.
			string screen = host.Do("click GUIMainMenu BtnAudioClicked");
			Assert.Contains("disabled GUIMainMenu/btnContinue", screen);
			Assert.Contains("toggle GUIMainMenu/btnAudio: 1", screen);
			Assert.Contains("music: stopped, sound off", screen);
			screen = host.Do("click GUIMainMenu BtnMoreGamesClicked", "click GUIMainMenu BtnRankingClicked");
			Assert.Contains("OpenURL itms-apps://", screen);
			Assert.DoesNotContain("Game Center: leaderboard", screen);
			Assert.Contains("dialog: DialogMessage", screen);
			Assert.Contains("label DialogMessage/lblMessage: " + Text("msg_connect_to_game_center", 0), screen);
			screen = host.Do("click DialogMessage BtnOKClicked", "click GUIMainMenu BtnSinglePlayerClicked");
			Assert.DoesNotContain("dialog: DialogMessage", screen);
			Assert.Contains("panel: GUIOptions", screen);
			screen = host.Do("panel GUIMainMenu", "click GUIMainMenu BtnMultiplayerClicked");
			Assert.Contains("panel: GUIMultiplayerTypes", screen);
			Assert.Contains("music: stopped, sound off", screen);
			host.Quit();
		}
		// Adding a LastPlayerId key is enough for the next start to enable Continue.
		File.AppendAllText(prefs, "i\tLastPlayerId\t0\n");
		// Signed in as ann, Ranking opens the leaderboard; the mute set by the first host is still
		// in effect after the restart.
		using (Host host = new Host(prefs, "GAMECENTER_PLAYER=ann"))
		{
			string screen = host.Do("click GUIMainMenu BtnRankingClicked");
			Assert.Contains("toggle GUIMainMenu/btnAudio: 1", screen);
			Assert.Contains("music: stopped, sound off", screen);
			Assert.DoesNotContain("disabled GUIMainMenu/btnContinue", screen);
			Assert.Contains("Game Center: leaderboard", screen);
			Assert.DoesNotContain("dialog: DialogMessage", screen);
			screen = host.Do("click GUIMainMenu BtnAudioClicked");
			Assert.Contains("toggle GUIMainMenu/btnAudio: 0", screen);
			Assert.Contains("music: playing, sound on", screen);
		}
	}

	[Fact]
	public void StatisticsShowTheCountsAndResetThemForGood()
	{
		string prefs = WritePrefs("i\tFinishedTimes\t5", "i\tPlayerWinTimes\t3", "i\tPlayerLossTimes\t2");
		using (Host host = new Host(prefs))
		{
			AssertCounts(host.Do("panel GUIStats"), 5, 3, 2);
			// Reset is checked three ways: on the open panel, after reopening it and in the file
			// after quit.
			AssertCounts(host.Do("click GUIStats BtnResetClicked"), 0, 0, 0);
			AssertCounts(host.Do("click GUIStats BtnOkClicked", "panel GUIStats"), 0, 0, 0);
			host.Quit();
		}
		string kept = File.ReadAllText(prefs);
		Assert.Contains("i\tFinishedTimes\t0", kept);
		Assert.Contains("i\tPlayerWinTimes\t0", kept);
		Assert.Contains("i\tPlayerLossTimes\t0", kept);
	}

	[Fact]
	public void LanguageChangesTheScreensMessagesAndRulesAndIsKept()
	{
		string prefs = Host.NewPrefsFile();
		using (Host host = new Host(prefs))
		{
			// the rules are shown once in English, so the switch must refresh a started screen
			host.Do("panel GUIRules");
			// The rules panel is opened in English first, so each switch must refresh a panel that
			// was already built.
			SwitchLanguage(host, "radTChinese", 1, "TRADITIONAL_CHINESE");
			SwitchLanguage(host, "radSChinese", 2, "SIMPLIFIED_CHINESE");
			host.Quit();
		}
		using (Host host = new Host(prefs))
		{
			// Do with no commands only shows the screen, here the main menu in the language kept
			// from the last run.
			Assert.Contains("image GUIMainMenu/imgTop: SIMPLIFIED_CHINESE/start_menu_top", host.Do());
			string screen = host.Do("panel GUISettings");
			Assert.Contains("selected GUISettings/radSChinese", screen);
			Assert.Contains("image GUISettings/imgTop: SIMPLIFIED_CHINESE/options_top", screen);
			SwitchLanguage(host, "radEnglish", 0, "ENGLISH");
		}
	}

	[Fact]
	public void RulesListTheFourteenRulesInTheCurrentLanguage()
	{
		using (Host host = new Host())
		{
			string screen = host.Do("panel GUIRules");
			Assert.Contains("image GUIRules/imgTop: ENGLISH/rules_top", screen);
			// The shown rules must equal the fourteen database rules in order.
			Assert.Equal(Rules(0), ShownRules(screen));
		}
	}

	[Fact]
	public void AboutUsShowsTheTitleAndOpensTheThreeLinks()
	{
		using (Host host = new Host())
		{
			string screen = host.Do("panel GUIAboutUs", "click GUIAboutUs BtnFacebookClicked", "click GUIAboutUs BtnTwitterClicked", "click GUIAboutUs BtnWeiboClicked");
			Assert.Contains("label GUIAboutUs/txtGameName: " + Text("game_title", 0), screen);
			Assert.Contains("OpenURL https://www.facebook.com/", screen);
			Assert.Contains("OpenURL https://twitter.com/", screen);
			Assert.Contains("OpenURL http://weibo.com/", screen);
		}
	}

	[Fact]
	public void ShopAsksForProductDataAndSendsBuyAndRestoreToTheStoreWhichLeavesThemUnpaid()
	{
		using (Host host = new Host())
		{
			string screen = host.Do("panel GUIShop");
			// The product id is matched exactly as the game spells it.
			Assert.Contains("StoreKit: product data requested for batlleludoonline.noads_onlinemp", screen);
			screen = host.Do("click GUIShop BtnBuyClicked", "click GUIShop BtnShopItem1Clicked", "click GUIShop BtnRestoreClicked");
			// Buy and the first shop item both ask for the same purchase, so the request appears
			// twice.
			Assert.Equal(2, Regex.Matches(screen, "StoreKit: purchase of batlleludoonline.noads_onlinemp x1 requested").Count);
			Assert.Contains("StoreKit: restore requested", screen);
			screen = host.Do("click GUIShop BtnBackClicked", "click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnStartClicked", "wait 3");
			// The store stub never completes a purchase, so ads stay on and the kept flags remain
			// 1.
			Assert.Contains("ads: banner shown", screen);
			host.Quit();
			string prefs = File.ReadAllText(host.PrefsFile);
			Assert.Contains("i\tHasAds\t1", prefs);
			Assert.Contains("i\tLimitOnlineMP\t1", prefs);
		}
	}

	[Fact]
	public void DialogsUnlimitedOnlineLeadsToTheShopRateNowAsksUntilRatedFullVersionOpensTheStore()
	{
		// The limited version has already played one online game today, so the next attempt is the
		// limited one; eight finished games make the rate dialog come up.
		string prefs = WritePrefs("i\tLimitOnlineMP\t1", "s\tOnlineMPPlayedDate\t" + today, "i\tOnlineMPPlayedTimes\t1", "i\tFinishedTimes\t8");
		using (Host host = new Host(prefs, "GAMECENTER_PLAYER=ann"))
		{
			string screen = host.Do("click GUIMainMenu BtnMultiplayerClicked", "click GUIMultiplayerTypes BtnMP2PlayerClicked");
			Assert.Contains("dialog: DialogUnlimitedOnlineMP", screen);
			// The database text holds literal backslash-n pairs, and the label is expected to show
			// each of them doubled.
			Assert.Contains("label DialogUnlimitedOnlineMP/txtMessage: " + Text("dg_purchase_onlinemp", 0).Replace("\\n", "\\n\\n"), screen);
			screen = host.Do("click DialogUnlimitedOnlineMP BtnCancelClicked");
			Assert.Contains("panel: GUIMultiplayerTypes", screen);
			Assert.DoesNotContain("dialog: Dialog", screen);
			screen = host.Do("click GUIMultiplayerTypes BtnMP2PlayerClicked", "click DialogUnlimitedOnlineMP BtnOKClicked");
			Assert.Contains("panel: GUIShop", screen);
			Assert.DoesNotContain("dialog: Dialog", screen);

			screen = host.Do("panel GUIRanking", "wait 1");
			Assert.Contains("dialog: DialogRateNow", screen);
			// The database message has a # where the finished count goes, here 8.
			Assert.Contains("label DialogRateNow/txtMessage: " + Text("dgcomment_pls_comment", 0).Replace("#", "8"), screen);
			// Next time only closes the dialog, so it comes back on the next ranking visit; Rate
			// now stops it and stores HasRated 1.
			Assert.DoesNotContain("dialog: Dialog", host.Do("click DialogRateNow BtnNextTimeClicked"));
			Assert.Contains("dialog: DialogRateNow", host.Do("panel GUIRanking", "wait 1"));
			screen = host.Do("click DialogRateNow BtnRateNowClicked");
			Assert.Contains("OpenURL itms-apps://itunes.apple.com/", screen);
			Assert.DoesNotContain("dialog: Dialog", screen);
			Assert.DoesNotContain("dialog: Dialog", host.Do("panel GUIRanking", "wait 1"));

			Assert.Contains("dialog: DialogFullVersion", host.Do("panel DialogFullVersion"));
			screen = host.Do("click DialogFullVersion BtnOKClicked");
			Assert.Contains("OpenURL itms-apps://itunes.apple.com/app/", screen);
			Assert.DoesNotContain("dialog: Dialog", screen);
			Assert.DoesNotContain("dialog: Dialog", host.Do("panel DialogFullVersion", "click DialogFullVersion BtnCrossClicked"));
			host.Quit();
		}
		Assert.Contains("i\tHasRated\t1", File.ReadAllText(prefs));
	}

	[Fact]
	public void OnlineLimitStopsOnlyTodaysSecondGameOfTheLimitedVersion()
	{
		string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
		// Neither case should hit the limit: the first game was yesterday, or the version is
		// unlimited.
		string[][] cases =
		{
			new string[] {"i\tHasAds\t1", "i\tLimitOnlineMP\t1", "s\tOnlineMPPlayedDate\t" + yesterday, "i\tOnlineMPPlayedTimes\t1"},
			new string[] {"i\tHasAds\t0", "i\tLimitOnlineMP\t0", "s\tOnlineMPPlayedDate\t" + today, "i\tOnlineMPPlayedTimes\t1"},
		};
		foreach (string[] lines in cases)
		{
			string prefs = WritePrefs(lines);
			using (Host host = new Host(prefs))
			{
				// nobody signed in: past the limit, the game asks to sign in
				string screen = host.Do("click GUIMainMenu BtnMultiplayerClicked", "click GUIMultiplayerTypes BtnMP2PlayerClicked");
				Assert.DoesNotContain("dialog: DialogUnlimitedOnlineMP", screen);
				Assert.Contains("dialog: DialogMessage", screen);
			}
		}
	}

	/// <summary>
	/// Selects a language radio and checks the title image folder name, a database message in that
	/// column and the rules list.
	/// </summary>
	private static void SwitchLanguage(Host host, string radio, int language, string name)
	{
		string screen = host.Do("panel GUISettings", "select " + radio, "click GUISettings BtnOkClicked", "click GUIMainMenu BtnRankingClicked");
		Assert.Contains("image GUIMainMenu/imgTop: " + name + "/start_menu_top", screen);
		Assert.Contains("label DialogMessage/lblMessage: " + Text("msg_connect_to_game_center", language), screen);
		screen = host.Do("click DialogMessage BtnOKClicked", "panel GUIRules");
		Assert.Contains("image GUIRules/imgTop: " + name + "/rules_top", screen);
		Assert.Equal(Rules(language), ShownRules(screen));
	}

	private static void AssertCounts(string screen, int finished, int won, int lost)
	{
		// The trailing newline keeps a count such as 5 from also matching 50.
		Assert.Contains("label GUIStats/txtPlayedTimes: " + finished + "\n", screen);
		Assert.Contains("label GUIStats/txtPlayerWin: " + won + "\n", screen);
		Assert.Contains("label GUIStats/txtComputerWin: " + lost + "\n", screen);
	}

	/// <summary>
	/// Lines go into a fresh prefs file from Host.NewPrefsFile, which is deleted when the tests
	/// end; each line must already be in the tab-separated i or s, key, value form.
	/// </summary>
	private static string WritePrefs(params string[] lines)
	{
		string file = Host.NewPrefsFile();
		File.WriteAllText(file, string.Join("\n", lines) + "\n");
		return file;
	}

	private static string Text(string key, int language)
	{
		// First throws if the key is missing, which fails the test; the trailing \r is trimmed so
		// a database saved with CRLF endings still matches.
		string line = database.First(l => l.StartsWith(key + "\t"));
		return line.TrimEnd('\r').Split('\t')[1 + language];
	}

	private static List<string> Rules(int language)
	{
		return Enumerable.Range(1, 14).Select(i => Text("rule_" + i, language)).ToList();
	}

	private static List<string> ShownRules(string screen)
	{
		// Multiline makes ^ and $ match each printed line, so every label under GUIRules/listRules
		// gives its text in screen order.
		return Regex.Matches(screen, "^label GUIRules/listRules/[^:]*: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
	}
}
