/*
 * Statistics screen showing the finished-game, player-win and loss counters that GUIRanking
 * records in PlayerPrefs. A reset button zeroes them and OK returns to the main menu.
 */
using UnityEngine;

public class GUIStats : GUIObject {
	#region component	
	public UIPanelManager menuManager;
	public SimpleSprite imgTop;
	public SpriteText txtPlayedTimes;
	public SpriteText txtPlayerWin;
	public SpriteText txtComputerWin;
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
	
	protected override void OnEnable()
	{
		base.OnEnable();	
		
		// Read on each enable, so counts added since the last visit appear here; missing keys show
		// 0.
		txtPlayedTimes.Text = PlayerPrefs.GetInt(PrefName.FinishedTimes, 0) + string.Empty;
		txtPlayerWin.Text = PlayerPrefs.GetInt(PrefName.PlayerWinTimes, 0) + string.Empty;
		txtComputerWin.Text = PlayerPrefs.GetInt(PrefName.PlayerLossTimes, 0) + string.Empty;
	}
	#endregion

	#region btn events
	public void BtnResetClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		// Reset zeroes the stored counters and writes "0" into the labels directly instead of
		// reading the prefs again.
		PlayerPrefs.SetInt(PrefName.FinishedTimes, 0);
		PlayerPrefs.SetInt(PrefName.PlayerWinTimes, 0);
		PlayerPrefs.SetInt(PrefName.PlayerLossTimes, 0);
		
		txtPlayedTimes.Text = "0";
		txtPlayerWin.Text = "0";
		txtComputerWin.Text = "0";
	}
	
	public void BtnOkClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		
		menuManager.BringIn("GUIMainMenu");
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset("statistics_top");
	}
	#endregion
}
