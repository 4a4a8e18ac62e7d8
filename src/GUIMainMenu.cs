/*
 * Runs the main menu panel. Awake caches the shared singletons, and Start syncs the audio toggle
 * with the mute setting and starts Game Center once. Every later enable re-syncs audio, enables
 * Continue only when a saved game index exists, hides ads and switches the in-game HUD off.
 * Buttons reach other panels through the panel manager by name, the saved game through the game
 * controller, or Game Center leaderboards. Most handlers play the click sound first.
 */
using UnityEngine;

/// <summary>
/// Main menu.
/// </summary>
public class GUIMainMenu : GUIObject
{

    public UIPanelManager menuManager;

    public GameObject guiHUD;

    public GameController gameController;

    public DialogMessage dialogMessage;

    public GameObject dialogFullVersion;

    public UIStateToggleBtn btnAudio;

    public SimpleSprite imgTop;

    public UIButton btnContinue;

    public UIButton btnMultiplayer;
    
    public UIButton btnMoreGames;

    public UIButton btnRanking;
    
    public GameObject imgPlaneLines;

    public SimpleSprite imgNewsTab;

    public GUIOptions guiOptions;

    public GameCenterController gcControler;

    private GameUtil gameUtil;
    private AudioUtil audioUtil;
    private MultiplayerUtil multiplayerUtil;
    private AdsUtil adsUtil;

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so this flag stops OnEnable from
    /// syncing audio that Start is about to sync. Start clears it afterwards.
    /// </summary>
    bool isFirstTimeLoading = true;

    protected override void Awake ()
    {
        base.Awake ();
        audioUtil = AudioUtil.GetInstance ();
        gameUtil = GameUtil.GetInstance ();
        multiplayerUtil = MultiplayerUtil.GetInstance ();
        adsUtil = AdsUtil.GetInstance ();
    }

    protected override void Start ()
    {
        base.Start ();
        // On the iPad layout the plane-lines art is moved to x = 145, keeping its current y and z.
        if (gameUtil.isIPadVersion) {
            imgPlaneLines.transform.localPosition = new Vector3 (145f, imgPlaneLines.transform.localPosition.y, imgPlaneLines.transform.localPosition.z);
        }
        InitAudio ();
        isFirstTimeLoading = false;
        gcControler.InitGameCenter ();
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();
        if (!isFirstTimeLoading) {
            InitAudio ();
        }

        // GetInt returns -1 when the key is missing, so Continue is enabled only for a stored
        // index of 0 or more.
        if (PlayerPrefs.GetInt (PrefName.LastPlayerIndex, -1) > -1) {
            btnContinue.controlIsEnabled = true;
        } else {
            btnContinue.controlIsEnabled = false;
        }
        adsUtil.HideAds ();
        // The HUD is switched off whenever the menu shows, and BtnContinueClicked switches it on
        // again before restoring a game.
        if (guiHUD.active) {
            guiHUD.SetActiveRecursively (false);
        }
    }
    
    /// <summary>
    /// Toggle state 0 shows sound on and 1 shows it off. Music is resumed only when not muted and
    /// is otherwise left untouched.
    /// </summary>
    private void InitAudio ()
    {
        if (!audioUtil.IsMute) {
            btnAudio.SetToggleState (0);
            audioUtil.ContinueBackgroundMusic ();
        } else {
            btnAudio.SetToggleState (1);
        }
    }

    /// <summary>
    /// Button Continue Clicked.
    /// </summary>
    void BtnContinueClicked ()
    {
        // When no saved game index was ever stored, nothing happens, not even the click sound.
        if (PlayerPrefs.HasKey (PrefName.LastPlayerIndex)) {
            audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
            guiHUD.SetActiveRecursively (true);
            gameController.RestoreGame ();
        }
    }

    /// <summary>
    /// Button Start Clicked.
    /// </summary>
    void BtnSinglePlayerClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        // The options panel is shared with the local multiplayer path, which sets this flag true,
        // so single player clears it before the panel is brought in.
        guiOptions.isMultiplayer = false;
        FlurryBinding.logEvent ("Start single player", false);
        menuManager.BringIn ("GUIOptions");
    }

    void BtnMultiplayerClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        menuManager.BringIn ("GUIMultiplayerTypes");
    }

    void BtnRankingClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        if (multiplayerUtil.IsPlayerAuthenticated) {
            // countPlayedTimes is cleared before the leaderboard opens, as the online match path
            // also does before showing the matchmaker.
            gameUtil.countPlayedTimes = false;
            GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
        } else {
            // Players not signed in get the named localized message in the shared message dialog
            // instead of the leaderboard.
            dialogMessage.SetMessageName ("msg_connect_to_game_center");
            guiUtil.ShowDialog (dialogMessage.gameObject);
        }
    }

    void BtnShopClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
    }

    void BtnMoreGamesClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        string url = "itms-apps://ax.search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=examplestudio";
        Application.OpenURL (url);
    }

    void BtnLanguageClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
    }

    void BtnHelpClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
    }

    void BtnInfoClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
    }

    void BtnAudioClicked ()
    {
        // Unmuting starts the music with PlayBackgroundMusic, whereas InitAudio only resumes it
        // with ContinueBackgroundMusic.
        if (audioUtil.IsMute) {
            audioUtil.IsMute = false;
            btnAudio.SetToggleState (0); // On
            audioUtil.PlayBackgroundMusic ();
        } else {
            audioUtil.IsMute = true;
            btnAudio.SetToggleState (1); // Off
            audioUtil.StopBackgroundMusic ();
        }
    }

    protected override void UpdateLocalizedImages ()
    {
        imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset ("start_menu_top");
        imgNewsTab.renderer.material.mainTexture = (Texture)Language.GetAsset ("news_dialog_tab");
    }
}
