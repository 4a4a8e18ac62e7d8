/*
 * Dialog offering the full version: OK plays the click sound, opens the store page and then
 * deactivates the dialog directly, while the cross button closes it through guiUtil.HideDialog.
 * The title texture is swapped for each language.
 */
using UnityEngine;

//use GameObject to emulate dialog
public class DialogFullVersion: GUIObject {
	#region components
	public SimpleSprite imgTitle;
	#endregion
	
	#region local data
	private AudioUtil audioUtil;
	#endregion
	
	#region initialize and trigger	
	protected override void Awake()
	{
		base.Awake();
		
		audioUtil = AudioUtil.GetInstance();
	}
	#endregion
	
	#region btn events
	public void BtnOKClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		
		string url = "itms-apps://itunes.apple.com/app/battle-ludo-online/id000000000";
		Application.OpenURL(url);
		// Deactivates itself directly instead of calling guiUtil.HideDialog as the cross button
		// does.
		base.gameObject.SetActiveRecursively(false);
	}	
	
	public void BtnCrossClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		guiUtil.HideDialog(base.gameObject);
	}	
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTitle.renderer.material.mainTexture = (Texture)Language.GetAsset("dialog_title_get_full_version");
	}
	#endregion
}
