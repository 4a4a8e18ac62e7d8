/*
 * Sets up the main screen and reacts to the app's lifecycle. Awake fetches the singleton utilities
 * and loads the ad and online-limit flags from PlayerPrefs. Start launches music, Flurry, Game
 * Center login, local notifications and the region or info API calls. On pause it saves game data
 * and stops music; on resume it re-initializes and restarts the delayed coroutines.
 * InitializeThings must run before any handler that touches the cached utilities, and
 * hasInitializedThings makes repeat calls harmless.
 */
using UnityEngine;

/// <summary>
/// The controller of scene MainScreen
/// </summary>
public class MainController : MonoBehaviour
{
	public UIPanelManager menuManager;
	public DialogMessage dialogMessage;
	
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	private MultiplayerUtil multiplayerUtil;
	private AdsUtil adsUtil;
	
	private bool hasInitializedThings;
	
	private const string flurryKeyiPhone = "YOUR_FLURRY_API_KEY";
	private const string flurryKeyiPhoneLite = "YOUR_FLURRY_LITE_API_KEY";

	void Awake ()
	{
		InitializeThings();
		
		// for preventing automatic phone call from removing ads.
		if (!PlayerPrefs.HasKey(PrefName.HasAds))
		{
			adsUtil.displayAds = true;
			gameUtil.limitOnlineMP = true;
			PrefsUtil.SetBool(PrefName.HasAds, true);
			PrefsUtil.SetBool(PrefName.LimitOnlineMP, true);
		}
		else
		{
			// Both flags default to true if a stored value cannot be read.
			adsUtil.displayAds = PrefsUtil.GetBool(PrefName.HasAds, true);
			gameUtil.limitOnlineMP = PrefsUtil.GetBool(PrefName.LimitOnlineMP, true);
		}
		
		StartCoroutine(InitThingsLater());
	}
	
	private void InitializeThings()
	{
		// Awake and every resume both call this, and the flag keeps the singleton lookups and the
		// APIUtil registration to a single run.
		if (!hasInitializedThings)
		{
			gameUtil = GameUtil.GetInstance();
			audioUtil = AudioUtil.GetInstance();
			multiplayerUtil = MultiplayerUtil.GetInstance();
			adsUtil = AdsUtil.GetInstance();
			
			APIUtil apiUtil = APIUtil.GetInstance();
			apiUtil.SetReferences(this);
			
			hasInitializedThings = true;
		}
	}

	void Start ()
	{
		// Music starts here only when no game is in progress.
		if (gameUtil.status == GameStatus.ENDED)
		{
			audioUtil.PlayBackgroundMusic();
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		InitFlurry();

		if (GameCenterBinding.isGameCenterAvailable())
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
		
		StartCoroutine(InitNotifications());
		
		APIUtil apiUtil = APIUtil.GetInstance();
		// With no stored region, InitRegion is started; otherwise the info request goes out
		// directly.
		if (!PlayerPrefs.HasKey(PrefName.Region))
		{
			StartCoroutine(apiUtil.InitRegion());
		}
		else
		{
			StartCoroutine(apiUtil.GetInfo());
		}
	}

	void OnApplicationPause (bool isPaused)
	{
		if (isPaused)
		{
			// save data before app goes to background
			if (gameUtil.countPlayedTimes)
			{
				gameUtil.SaveData(false);
				PlayerPrefs.Save();
			}
			else
			{
				//optimize the case app into foreground 1 2nd when going to a different view
				gameUtil.countPlayedTimes = true;
			}
			
			audioUtil.StopBackgroundMusic();
			
			// Peers in a running game are told that this player paused.
			if (gameUtil.status == GameStatus.RUNNING)
			{
				multiplayerUtil.IHavePaused();
			}
		}
		else
		{
			// On resume the guarded init does nothing if Awake already ran.
			InitializeThings();
			
			if (gameUtil.status != GameStatus.RUNNING)
			{
				audioUtil.ContinueBackgroundMusic();
			}
			
			StartCoroutine(InitThingsLater());
			
			// Online games reset their quit status through a coroutine that waits 20 seconds.
			if (multiplayerUtil.isOnlineMultiplayer)
			{
				StartCoroutine(ResetQuitGameStatus());
			}
		}
	}
	
	private void OnApplicationQuit()
	{
		gameUtil.SaveData(false);
		adsUtil.DestroyAds();
	}
	
	private void InitFlurry()
	{
		FlurryBinding.startSession(flurryKeyiPhone);
	}
	
	/// <summary>
	/// Starts GetInfo as a coroutine hosted by this MonoBehaviour.
	/// </summary>
	public void StartGetInfoAPI()
	{
		APIUtil apiUtil = APIUtil.GetInstance();
		StartCoroutine(apiUtil.GetInfo());
	}
	
	//optimize runtime opening speed
	private System.Collections.IEnumerator InitThingsLater()
	{
		// Clearing the badges waits 2 seconds, so it does not slow the app's first frames.
		yield return new WaitForSeconds(2f);
		
		//clear notifications
		IOSPushNotificationBinding.ClearNotificationBadges();
	}
	
	private System.Collections.IEnumerator ResetQuitGameStatus()
	{
		yield return new WaitForSeconds(20f);
		
		multiplayerUtil.ResetQuitGameStatus();
	}
	
	private System.Collections.IEnumerator InitNotifications()
	{
		yield return new WaitForSeconds(1.5f);
		
		string notificationMsg = "\ue01D " + Language.Get("notification_msg1") + " \ue11D";
		// Delays are in seconds: 259200 is 3 days, 604800 is 7 days and 1814400 is 21 days.
		IOSPushNotificationBinding.AddLocalNotification(notificationMsg, 259200);
		IOSPushNotificationBinding.AddLocalNotification(notificationMsg, 604800);
		IOSPushNotificationBinding.AddLocalNotification(notificationMsg, 1814400);
	}
}
