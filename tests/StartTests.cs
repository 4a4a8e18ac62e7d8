/*
 * Starts single hosts, with or without the news server and a signed-in player, and checks the
 * start-up services, the news dialog, and how pausing and quitting store state in the prefs file.
 * Some tests reuse a prefs file in a second host to see what a later start reads.
 */
using System.IO;
using Xunit;

/// <summary>
/// The start, the news dialog, and the app going to the background and quitting.
/// </summary>
public class StartTests
{
	/// <summary>
	/// A first start stores HasAds 1, LimitOnlineMP 1 and region US. With HasAds set to 0 and an
	/// unknown region, the next start shows the default news image and hides the ads.
	/// </summary>
	[Fact]
	public void StartSetsAdFlagsPlaysMusicSignsInSchedulesNotificationsAndFetchesTheNews()
	{
		using (Host host = new Host(null, "API_URL=" + Host.ApiUrl, "GAMECENTER_PLAYER=ann"))
		{
			string screen = host.Do("wait 3", "click DialogNews BtnNewsClicked", "wait 1");
			Assert.Contains("Game Center: signed in as ann", screen);
			Assert.Contains("Flurry: session started", screen);
			// Split yields one more part than there are matches, so this counts three scheduled
			// notifications.
			Assert.Equal(3, screen.Split("Notification in ").Length - 1);
			Assert.Contains("Notification in 1814400 s", screen);
			Assert.Contains("Notification badges cleared", screen);
			Assert.Contains("music: playing", screen);
			Assert.Contains("image GUIMainMenu/imgTop: ENGLISH/start_menu_top", screen);
			Assert.Contains("image GUIMainMenu/DialogNews/imgContent: " + Host.ApiUrl + "/news.png", screen);
			host.Quit();
			string prefs = File.ReadAllText(host.PrefsFile);
			Assert.Contains("i\tHasAds\t1", prefs);
			Assert.Contains("i\tLimitOnlineMP\t1", prefs);
			Assert.Contains("s\tRegion\tUS", prefs);

			// a later start reads the flags and the stored region: no ads, and that region's news (none)
			File.WriteAllText(host.PrefsFile, prefs.Replace("i\tHasAds\t1", "i\tHasAds\t0").Replace("s\tRegion\tUS", "s\tRegion\tXX"));
			using (Host later = new Host(host.PrefsFile, "API_URL=" + Host.ApiUrl))
			{
				screen = later.Do("wait 1", "click DialogNews BtnNewsClicked", "wait 1");
				Assert.Contains("image GUIMainMenu/DialogNews/imgContent: ENGLISH/news_find_the_difference", screen);
				screen = later.Do("click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnStartClicked", "panel", "wait 3");
				Assert.Contains("ads: hidden", screen);
			}
		}
	}

	/// <summary>
	/// The dialog stays closed on the first two main menus and opens on the third; clicking its
	/// content opens the link and closes the dialog, and BtnNews toggles it. Without API_URL, the
	/// default news and its store link are used.
	/// </summary>
	[Fact]
	public void NewsDialogShowsItselfEveryThirdMainMenuWithTheServersNewsOrTheDefaultOne()
	{
		using (Host host = new Host(null, "API_URL=" + Host.ApiUrl))
		{
			Assert.Contains("news dialog: closed", host.Do("wait 3", "panel GUIStats", "panel GUIMainMenu", "wait 3"));
			string screen = host.Do("panel GUIStats", "panel GUIMainMenu", "wait 3");
			Assert.Contains("news dialog: open", screen);
			Assert.Contains("image GUIMainMenu/DialogNews/imgContent: " + Host.ApiUrl + "/news.png", screen);
			screen = host.Do("click DialogNews BtnContentClicked");
			Assert.Contains("OpenURL https://www.example.com/news", screen);
			Assert.Contains("news dialog: closed", screen);
			Assert.Contains("news dialog: open", host.Do("click DialogNews BtnNewsClicked", "wait 1"));
			Assert.Contains("news dialog: closed", host.Do("click DialogNews BtnNewsClicked", "wait 1"));
		}
		using (Host host = new Host())
		{
			string screen = host.Do("wait 3", "click DialogNews BtnNewsClicked", "wait 1", "click DialogNews BtnContentClicked");
			Assert.Contains("image GUIMainMenu/DialogNews/imgContent: ENGLISH/news_find_the_difference", screen);
			Assert.Contains("OpenURL itms-apps://itunes.apple.com/us/app/battle-find-the-difference/id000000001", screen);
		}
	}

	/// <summary>
	/// Pause stops the music, and resume restarts it only outside a game. Pausing a single-player
	/// game saves it, with plane RED 0 on land 76 and no HasPausedRecently, so a new host on the
	/// same file can continue it without a Quit.
	/// </summary>
	[Fact]
	public void PauseSavesTheRunningGameAndStopsTheMusicResumeBringsItBackOutsideAGame()
	{
		string prefs = Host.NewPrefsFile();
		using (Host host = new Host(prefs))
		{
			Assert.Contains("music: stopped", host.Do("pause"));
			Assert.Contains("music: playing", host.Do("resume"));
			host.Do("click GUIMainMenu BtnSinglePlayerClicked", "click GUIOptions BtnStartClicked", "panel", "dice 6", "click Board TryToRollDice", "wait 1.5", "plane RED 0", "wait 3");
			Assert.Contains("music: stopped", host.Do("pause", "resume"));
			// The file is read while the host still runs, so the save came from the pause, not
			// from quitting.
			Assert.Contains("i\tPlLandIndex_0_0\t76", File.ReadAllText(prefs));
			Assert.DoesNotContain("HasPausedRecently", File.ReadAllText(prefs));
		}
		// the program was closed without quitting
		using (Host host = new Host(prefs))
		{
			Assert.Contains("plane RED 0: land 76, on the way", host.Do("click GUIMainMenu BtnContinueClicked"));
		}
	}
}
