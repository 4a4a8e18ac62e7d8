/*
 * In-game settings dialog that shows and edits the zoom, auto-zoom-out, mute and speed settings
 * held by the game controller, the audio utility and player prefs. For the zoom and audio toggles,
 * state 0 means on and 1 means off. Continue resumes the game. Back to Main Menu saves,
 * disconnects and returns to the main menu.
 */
using UnityEngine;

public class DialogSettings : GUIObject
{
	public UIPanelManager menuManager;

	public GameController gameController;

	public GameObject guiHUD;

	public SimpleSprite imgTitle;

	public UIStateToggleBtn chkEnableZoom;

	public UIStateToggleBtn chkAutoZoomOut;

	public UIStateToggleBtn btnAudio;

	public UIStateToggleBtn btnSpeed;

	public UIButton btnBackToMainMenu;

	private GameUtil gameUtil;

	private AudioUtil audioUtil;

	private MultiplayerUtil multiplayerUtil;

	private AdsUtil adsUtil;

	private bool changedZoomSetting;

	/// <summary>
	/// Stays true until Start has run, so the first OnEnable, which Unity calls before Start, skips
	/// refreshing the controls and Start fills them instead.
	/// </summary>
	private bool isFirstTimeLoading = true;

	protected override void Awake()
	{
		base.Awake();
		this.gameUtil = GameUtil.GetInstance();
		this.audioUtil = AudioUtil.GetInstance();
		this.multiplayerUtil = MultiplayerUtil.GetInstance();
		this.adsUtil = AdsUtil.GetInstance();
	}

	protected override void Start()
	{
		base.Start();
		this.InitCheckboxes();
		this.InitAudioButton();
		this.InitSpeedButton();
		this.isFirstTimeLoading = false;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!this.isFirstTimeLoading)
		{
			this.InitCheckboxes();
			this.InitAudioButton();
			this.InitSpeedButton();
		}
		// Cleared on every opening, so Continue reacts only to zoom changes made during this
		// visit.
		this.changedZoomSetting = false;
		// Returning to the main menu is disabled during an online multiplayer match.
		if (this.multiplayerUtil.isOnlineMultiplayer)
		{
			this.btnBackToMainMenu.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else
		{
			this.btnBackToMainMenu.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}

	private void InitCheckboxes()
	{
		if (this.gameController.canZoom)
		{
			this.chkEnableZoom.SetToggleState(0);
			if (this.gameController.autoZoomOut)
			{
				this.chkAutoZoomOut.SetToggleState(0);
			}
			else
			{
				this.chkAutoZoomOut.SetToggleState(1);
			}
		}
		else
		{
			// Auto zoom-out cannot stay on while zoom is disabled, so the flag is forced off to
			// match its unchecked box.
			this.gameController.autoZoomOut = false;
			this.chkEnableZoom.SetToggleState(1);
			this.chkAutoZoomOut.SetToggleState(1);
		}
	}

	private void InitAudioButton()
	{
		if (!this.audioUtil.IsMute)
		{
			this.btnAudio.SetToggleState(0);
		}
		else
		{
			this.btnAudio.SetToggleState(1);
		}
	}

	private void InitSpeedButton()
	{
		// Speed falls back to 0 when no value has been saved.
		int speed = PlayerPrefs.GetInt(PrefName.Speed, 0);
		this.btnSpeed.SetState(speed);
	}

	public void ChkEnableZoomClicked()
	{
		if (this.gameController.canZoom)
		{
			this.gameController.canZoom = false;
			this.gameController.autoZoomOut = false;
			this.chkEnableZoom.SetToggleState(1);
			this.chkAutoZoomOut.SetToggleState(1);
		}
		else
		{
			this.gameController.canZoom = true;
			this.chkEnableZoom.SetToggleState(0);
		}
		this.changedZoomSetting = true;
	}

	public void ChkAutoZoomOutClicked()
	{
		// While zoom is off, the click only resets the box to unchecked and leaves the flag off.
		if (this.gameController.canZoom)
		{
			if (this.gameController.autoZoomOut)
			{
				this.gameController.autoZoomOut = false;
				this.chkAutoZoomOut.SetToggleState(1);
			}
			else
			{
				this.gameController.autoZoomOut = true;
				this.chkAutoZoomOut.SetToggleState(0);
			}
		}
		else
		{
			this.chkAutoZoomOut.SetToggleState(1);
		}
	}

	public void BtnAudioClicked()
	{
		if (this.audioUtil.IsMute)
		{
			this.audioUtil.IsMute = false;
			this.btnAudio.SetToggleState(0);
		}
		else
		{
			this.audioUtil.IsMute = true;
			this.btnAudio.SetToggleState(1);
		}
	}

	public void BtnSpeedClicked()
	{
		// Flips between the two speeds: 0 becomes 1 and any other state becomes 0. The new speed
		// is then saved and applied to the planes.
		int speed = this.btnSpeed.ToggleState();
		if (speed == 0)
		{
			speed = 1;
		}
		else
		{
			speed = 0;
		}
		this.btnSpeed.SetToggleState(speed);
		PlayerPrefs.SetInt(PrefName.Speed, speed);
		this.gameUtil.UpdatePlaneSpeed(speed);
	}

	public void BtnContinueClicked()
	{
		this.audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		this.gameUtil.status = GameStatus.RUNNING;
		this.guiHUD.SetActiveRecursively(true);
		// The camera starts zooming out before play resumes only if zoom was switched off during
		// this visit.
		if (this.changedZoomSetting && !this.gameController.canZoom)
		{
			this.gameController.StartToZoomOut();
		}
		this.gameController.BackToGame();
		this.guiUtil.HideDialog(base.gameObject);
	}

	public void BtnBackToMainMenuClicked()
	{
		this.audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		this.gameUtil.SaveData(true);
		this.adsUtil.HideAds();
		// The disconnect runs before the dialog is hidden and the game is cleaned up. The main
		// menu panel is brought in last.
		MultiplayerUtil.GetInstance().IHaveDisconnected(this.menuManager, this.guiUtil);
		this.guiUtil.HideDialog(base.gameObject);
		this.gameUtil.NotifyCleanGame();
		this.menuManager.BringIn("GUIMainMenu");
	}

	protected override void UpdateLocalizedImages()
	{
		this.imgTitle.renderer.material.mainTexture = (Texture)Language.GetAsset("dialog_title_settings");
	}
}
