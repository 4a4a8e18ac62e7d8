/*
 * Drives the about panel. In Start it fills the title text from the localized strings. Each link
 * button plays the click sound before opening an external page, and the OK button plays it and
 * brings the main menu panel back in.
 */
using UnityEngine;

/// <summary>
/// About us.
/// </summary>
public class GUIAboutUs : GUIObject
{

    public UIPanelManager menuManager;

    public SimpleSprite imgTop;

    public SpriteText txtGameName;

    public UIButton btnFacebook;

    public UIButton btnTwitter;

    private AudioUtil audioUtil;

    protected override void Awake ()
    {
        base.Awake ();
        audioUtil = AudioUtil.GetInstance ();
    }

    protected override void Start ()
    {
        base.Start ();
        txtGameName.Text = Language.Get ("game_title");
    }
    
    void BtnFacebookClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        Application.OpenURL ("https://www.facebook.com/pages/ExampleStudio/000000000000000");
    }

    void BtnTwitterClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        Application.OpenURL ("https://twitter.com/#!/examplestudio");
    }

    void BtnWeiboClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        Application.OpenURL ("http://weibo.com/u/0000000000");
    }

    void BtnOkClicked ()
    {
        audioUtil.PlaySoundEffect (SoundEffectType.ButtonClick);
        menuManager.BringIn ("GUIMainMenu");
    }

    protected override void UpdateLocalizedImages ()
    {
        // Called from the base Start and again after a language switch. The asset is cast to
        // Texture, so it must be stored as one.
        imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset ("about_us_top");
    }
}
