/*
 * Win dialog that shows the current player's plane, then either resumes the game or ends it and
 * moves to the ranking screen. In online multiplayer the end-game button is hidden and the
 * continue button moves to a lower height. Otherwise the end-game button is shown and continue
 * goes back to its other height, so each enable sets the layout for the current mode.
 */
using UnityEngine;

public class DialogPlayerWin : GUIObject {
	#region component
	public UIPanelManager menuManager;
	public GameController gameController;
	public GameObject guiHUD;
	public SimpleSprite imgTitle2;
	public SimpleSprite imgWinner;
	public UIButton btnContinue;
	public UIButton btnEndGame;
	#endregion
	
	#region local data
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	private MultiplayerUtil multiplayerUtil;
	#endregion
	
	#region initialize and trigger
	protected override void Awake()
	{
		base.Awake();
		
		gameUtil = GameUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();
		multiplayerUtil = MultiplayerUtil.GetInstance();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();	
	
		string planeName = string.Empty;
		switch(gameUtil.CurrentPlayer.colour)	{
			case MyColour.RED: planeName = "plane_red"; break;
			case MyColour.YELLOW: planeName = "plane_yellow"; break;
			case MyColour.BLUE: planeName = "plane_blue"; break;
			case MyColour.GREEN: planeName = "plane_green"; break;
		}
        // An unmatched colour leaves planeName empty, so the load path is only the folder prefix.
        this.imgWinner.renderer.material.mainTexture =  (Texture)Resources.Load("_Planes/" + planeName);
		
		if(multiplayerUtil.isOnlineMultiplayer)		
		{
			this.btnEndGame.Hide(true);
			this.btnContinue.transform.localPosition = new Vector3(this.btnContinue.transform.localPosition.x, -86.54248f, this.btnContinue.transform.localPosition.z);
		}	else	{
            this.btnEndGame.Hide(false);
			this.btnContinue.transform.localPosition = new Vector3(this.btnContinue.transform.localPosition.x, -37.16675f, this.btnContinue.transform.localPosition.z);
		}
	}
	#endregion

	#region btn events
	public void BtnContinueClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
	
		// Status is set to RUNNING and the HUD is reactivated before BackToGame hands control back
		// to the controller.
		gameUtil.status = GameStatus.RUNNING;
		this.guiHUD.SetActiveRecursively(true);
		gameController.BackToGame();
		
		guiUtil.HideDialog(base.gameObject);
	}
	
	public void BtnEndGameClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		
		// The saved continue state is cleared and a game clean-up is announced before the ranking
		// panel comes in; then the dialog deactivates itself.
		gameUtil.CleanContinueStatus();
		gameUtil.NotifyCleanGame();
		menuManager.BringIn("GUIRanking");
		base.gameObject.SetActiveRecursively(false);	
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
	    this.imgTitle2.renderer.material.mainTexture =  (Texture)Language.GetAsset("dialog_title_win_2");
	}
	#endregion
}
