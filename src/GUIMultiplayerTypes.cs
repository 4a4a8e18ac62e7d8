/*
 * Runs the multiplayer choice panel. The local option marks the shared options panel as
 * multiplayer and shows it, while the two- and four-player online options go through
 * StartMultiplayer. Online play is gated twice: first on whether online multiplayer is allowed,
 * which otherwise shows the unlimited online dialog, then on Game Center sign-in, which otherwise
 * shows a connect message.
 */
using UnityEngine;

/// <summary>
/// Multiplayer types menu.
/// </summary>
public class GUIMultiplayerTypes : GUIObject
{

    public UIPanelManager menuManager;

    public GUIOptions guiOptions;
    
    public DialogMessage dialogMessage;

    public DialogUnlimitedOnlineMP dialogUnlimitedOnlineMP;

    public SimpleSprite imgTop;

    private GameUtil gameUtil;
    private AudioUtil audioUtil;
    private MultiplayerUtil multiplayerUtil;

    protected override void Awake ()
    {
        base.Awake ();
        gameUtil = GameUtil.GetInstance ();
        multiplayerUtil = MultiplayerUtil.GetInstance ();
        audioUtil = AudioUtil.GetInstance ();
    }

    void BtnLocalStartClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        FlurryBinding.logEvent ("Start offline multiplayer", false);
        guiOptions.isMultiplayer = true;
        menuManager.BringIn ("GUIOptions");
    }
    
    void BtnMP2PlayerClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        StartMultiplayer (2);
    }

    void BtnMP4PlayerClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        StartMultiplayer (4);
    }

    /// <summary>
    /// On success it logs the event, shows the loading panel, clears countPlayedTimes and stores
    /// the expected count. Only then does it open the matchmaker, passing playerCount as both of
    /// its first two arguments, so a 4 gives 4, 4.
    /// </summary>
    private void StartMultiplayer (int playerCount)
    {
        if (multiplayerUtil.CanPlayOnlineMultiplayer ()) {
            if (multiplayerUtil.IsPlayerAuthenticated) {
                FlurryBinding.logEvent("Start online multiplayer - " + playerCount, false);
                menuManager.BringIn("GUIOMLoading");
                gameUtil.countPlayedTimes = false;
                multiplayerUtil.expectedPlayerCount = playerCount;
                GameCenterMultiplayerBinding.showMatchmakerWithFilters(playerCount, playerCount, 1, 0);
            } else {
                dialogMessage.SetMessageName ("msg_connect_to_game_center");
                guiUtil.ShowDialog (dialogMessage.gameObject);
            }
        } else {
            guiUtil.ShowDialog (dialogUnlimitedOnlineMP.gameObject);
        }
    }

    protected override void UpdateLocalizedImages ()
    {
        imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset ("options_top");
    }
}
