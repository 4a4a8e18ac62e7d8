using System.IO;
using Xunit;

/// <summary>
/// Jobs 1, 16 and 17: the start, the news dialog, and the app going to the background and quitting.
/// </summary>
public class StartTests
{
	[Fact]
	public void StartSetsAdFlagsPlaysMusicSignsInSchedulesNotificationsAndFetchesTheNews()
	{
		using (Host host = new Host(null, "API_URL=" + Host.ApiUrl, "GAMECENTER_PLAYER=ann"))
		{
			string screen = host.Do("wait 3", "click DialogNews BtnNewsClicked", "wait 1");
			Assert.Contains("Game Center: signed in as ann", screen);
			Assert.Contains("Flurry: session started", screen);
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
		}
	}
}
