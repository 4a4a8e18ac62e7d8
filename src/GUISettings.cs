/*
 * Language settings screen. Each enable selects the radio button for the current language. OK
 * switches the language only when the selection differs from it, then returns to the main menu.
 */
using UnityEngine;

public class GUISettings : GUIObject {
	#region component	
	public UIPanelManager menuManager;
	public SimpleSprite imgTop;
	public UIRadioBtn radEnglish;
	public UIRadioBtn radTChinese;
	public UIRadioBtn radSChinese;
	#endregion
	
	#region initialize and trigger
	protected override void OnEnable()
	{
		base.OnEnable();	
		
		LanguageCode code = Language.CurrentLanguage();
		if(code == LanguageCode.TRADITIONAL_CHINESE)	{
			radTChinese.Value = true;
		}	else if(code == LanguageCode.SIMPLIFIED_CHINESE)	{
			radSChinese.Value = true;
		}	else	{
			// Any language other than the two Chinese variants shows English as selected.
			radEnglish.Value = true;	
		}
	}
	#endregion
	
	#region btn events
	public void BtnOkClicked()
	{
		AudioUtil.GetInstance().PlaySoundEffect(SoundEffectType.ButtonClick);
		
		LanguageCode currentLang = Language.CurrentLanguage();
		
		//切换语言
		if( radTChinese.Value && currentLang != LanguageCode.TRADITIONAL_CHINESE)	{
			DoSwitchLanguage(LanguageCode.TRADITIONAL_CHINESE);	
		}	else if(radSChinese.Value && currentLang != LanguageCode.SIMPLIFIED_CHINESE)	{
			DoSwitchLanguage(LanguageCode.SIMPLIFIED_CHINESE);	
		}	else if(radEnglish.Value && currentLang != LanguageCode.ENGLISH)	{
			DoSwitchLanguage(LanguageCode.ENGLISH);	
		}
		
		menuManager.BringIn("GUIMainMenu");
	}	
	#endregion
	
	#region private methods
	/// <summary>
	/// Runs only from BtnOkClicked, and only when the chosen language differs from the current one.
	/// </summary>
	private void DoSwitchLanguage(LanguageCode langCode)
	{
		Language.SwitchLanguage(langCode);
		guiUtil.SwtichLanguage();	
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset("options_top");
	}
	#endregion
}
