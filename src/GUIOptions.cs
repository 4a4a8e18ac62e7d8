/*
 * Pre-game options screen that builds the player list and starts a match. Each enable restores the
 * last players, difficulty and take-off setting from PlayerPrefs into the radio buttons. Start
 * reads the buttons back into GameUtil, saves them and starts the GameController. In multiplayer
 * each colour has three buttons (human, non-human, not playing); single player picks one human
 * colour and adds a fixed non-human opponent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIOptions : GUIObject {
	#region component
	public GameObject guiHUD;
	public GameObject dialogOptionsMore;	
	public GameController gameController;
	public SimpleSprite imgTop;
	public SimpleSprite imgDialogSettingsTop;
	#endregion

	#region radio button
	public UIRadioBtn radRedH;
	public UIRadioBtn radRedA;
	public UIRadioBtn radRedN;
	public UIRadioBtn radYellowH;
	public UIRadioBtn radYellowA;
	public UIRadioBtn radYellowN;
	public UIRadioBtn radBlueH;
	public UIRadioBtn radBlueA;
	public UIRadioBtn radBlueN;
	public UIRadioBtn radGreenH;
	public UIRadioBtn radGreenA;
	public UIRadioBtn radGreenN;

	public UIButton btnPlaneRed;
	public UIButton btnPlaneYellow;
	public UIButton btnPlaneBlue;
	public UIButton btnPlaneGreen;
	#endregion
	
	#region panel
	public GameObject panSinglePlayer;
	public GameObject panMultiplayer;
    public GameObject panDifficulty;

    public UIRadioBtn radDiffculty1;
    public UIRadioBtn radDiffculty2;
    public UIRadioBtn radDiffculty3;

    public UIRadioBtn radTakeOff1;
    public UIRadioBtn radTakeOff2;
    public UIRadioBtn radTakeOff3;
	#endregion
	
	#region local variable
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	/// <summary>
	/// Per-colour radio buttons in one array: index colour*3 is human, colour*3+1 non-human, and
	/// colour*3+2 not playing. In the red, yellow, blue, green order used here, blue uses 6, 7 and
	/// 8.
	/// </summary>
	private UIRadioBtn[] radPlanes;
	/// <summary>
	/// True while the extra settings dialog is open. Start and More ignore clicks until that
	/// dialog's OK resets it.
	/// </summary>
	private bool isShowingMoreDialog;
	public bool isMultiplayer;
	private UIButton[] btnPlayerColours;
	private MyColour myColour;
    /// <summary>
    /// Take-off setting as stored in PlayerPrefs and passed to gameUtil.SetTakeOffNumbers. Its
    /// mapping to the radio buttons is reversed: 1 selects the third button and 3 the first.
    /// </summary>
    private int takeOffIndex;
	#endregion
	
	#region initialize and trigger
	protected override void Awake()
	{
		base.Awake();
		
		gameUtil = GameUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();	
		
		// This order must match the colour*3 + choice indexing used in BtnStartClicked and
		// InitPlayers.
		radPlanes = new UIRadioBtn[]{this.radRedH, this.radRedA, this.radRedN, this.radYellowH, this.radYellowA, this.radYellowN,
			this.radBlueH, this.radBlueA, this.radBlueN, this.radGreenH, this.radGreenA, this.radGreenN};
		// PlaneClicked indexes this array by (int)colour, so the order must follow the colour
		// values.
		btnPlayerColours = new UIButton[]{this.btnPlaneRed, this.btnPlaneYellow, this.btnPlaneBlue, this.btnPlaneGreen};
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();	
		
		isShowingMoreDialog = false;
		InitPlayers();

        InitDifficulty();
        takeOffIndex = PlayerPrefs.GetInt(PrefName.TakeOffNum, 3);
        this.SetTakeOffButtons();
	}
	#endregion
	
	#region btn events
	private void BtnStartClicked()
	{
		if(!isShowingMoreDialog)	
		{
			audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
			gameUtil.CleanGame();
			gameUtil.CleanPlayers();
			
			List<Player> playerList = new List<Player>();
			Player player;
			if(isMultiplayer)	{
                for (int i = 0; i < 4; i ++ )
                {
                    // A colour joins only when its not-playing button is off; its human button
                    // decides isHuman.
                    if (radPlanes[i*3+2].Value == false)
                    {
                        player = new Player((MyColour)i, radPlanes[i*3].Value);
                        playerList.Add(player);
                    }
                }
			}	else	{
				player = new Player(myColour, true);
				playerList.Add(player);
				
				// The opponent sits on the opposite colour: red faces blue and yellow faces green,
				// and the reverse.
				MyColour againstPlayerColour = MyColour.BLUE;
				switch(myColour)	{
					case MyColour.RED: againstPlayerColour = MyColour.BLUE; break;
					case MyColour.YELLOW: againstPlayerColour = MyColour.GREEN; break;
					case MyColour.BLUE: againstPlayerColour = MyColour.RED; break;
					case MyColour.GREEN: againstPlayerColour = MyColour.YELLOW; break;
				}
				player = new Player(againstPlayerColour, false);
				playerList.Add(player);
			}
			
			// A multiplayer setup with fewer than two colours in play only logs, and no game
			// starts.
			if(playerList.Count >= 2)	{
				this.guiHUD.SetActiveRecursively(true);
				// Players, difficulty and take-off values must all be set before SaveGameSettings,
				// because it reads them from gameUtil.
				this.gameUtil.players = playerList;
                this.SetDifficulty();
                this.SetTakeOffNumbers();
                this.SaveGameSettings();
                // The controller is enabled first if it was switched off, since StartGame is
                // called on it right after.
                if (!this.gameController.enabled) {
                    this.gameController.enabled = true;
                }
				this.gameController.StartGame(false);
			}	else	{
				Debug.Log("less than 2 players");
			}
		}
	}
	
	private void BtnPlaneRedClicked()
	{
		PlaneClicked(MyColour.RED);
	}
	
	private void BtnPlaneYellowClicked()
	{
		PlaneClicked(MyColour.YELLOW);
	}
	
	private void BtnPlaneBlueClicked()
	{
		PlaneClicked(MyColour.BLUE);
	}
	
	private void BtnPlaneGreenClicked()
	{
		PlaneClicked(MyColour.GREEN);
	}
	
	private void PlaneClicked(MyColour colour)
	{
		this.myColour = colour;
		for (int index = 0; index < btnPlayerColours.Length; index ++)
		{
			if(index == (int)colour)	{
				btnPlayerColours[index].transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
			}	else	{
				btnPlayerColours[index].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}
	#endregion
	
	#region prefs
	/// <summary>
	/// The active player panel is placed at z 0 and the other is pushed to z 10. The difficulty
	/// panel moves to y 0 for multiplayer or y 78 for single player, and then the saved choices are
	/// restored.
	/// </summary>
	private void InitPlayers()
	{
		List<Player> lastPlayers = this.RestorePlayerData();
		
		if(isMultiplayer)	{
			panSinglePlayer.transform.localPosition = new Vector3(panSinglePlayer.transform.localPosition.x, panSinglePlayer.transform.localPosition.y, 10);
			panMultiplayer.transform.localPosition = new Vector3(panMultiplayer.transform.localPosition.x, panMultiplayer.transform.localPosition.y, 0);	
            panDifficulty.transform.localPosition = new Vector3(panDifficulty.transform.localPosition.x, 0, panDifficulty.transform.localPosition.z);
            // Marks each colour seen among the saved players, so the unmarked ones can be switched
            // to not playing afterwards.
            int[] list = new int[4]; //判断哪些颜色存储过了

            // A saved list with fewer than two players is treated as missing, and the defaults
            // apply.
            if (lastPlayers != null && lastPlayers.Count > 1)
            {
                foreach (Player player in lastPlayers)
                {
                    list[(int)player.colour] = 1;
                    if(player.isHuman)	{
						radPlanes[3*(int)player.colour].Value = true;
					}	else	{
						radPlanes[3*(int)player.colour+1].Value = true;
					}
                }

                for (int i = 0; i < list.Length; i++)
                {
                    //如果颜色没有存储，就设置disabled
                    if (list[i] == 0)
                    {
                        this.radPlanes[i*3 + 2].Value = true;
                    }
                }

            } else {
				// Default setup: red human (0), yellow not playing (5), blue non-human (7), green
				// not playing (11).
				radPlanes[0].Value = true;
				radPlanes[5].Value = true;
				radPlanes[7].Value = true;
				radPlanes[11].Value = true;
			}
		}	else	{
			panMultiplayer.transform.localPosition = new Vector3(panMultiplayer.transform.localPosition.x, panMultiplayer.transform.localPosition.y, 10);
			panSinglePlayer.transform.localPosition = new Vector3(panSinglePlayer.transform.localPosition.x, panSinglePlayer.transform.localPosition.y, 0);
            panDifficulty.transform.localPosition = new Vector3(panDifficulty.transform.localPosition.x, 78, panDifficulty.transform.localPosition.z);
            if (lastPlayers != null && lastPlayers.Count > 1)
			{
				// Only the first saved human's colour is restored. If the list holds no human, no
				// colour is re-selected.
				foreach(Player player in lastPlayers)	{
					if(player.isHuman)	{
						PlaneClicked(player.colour);	
						break;
					}
				}
			}	else	{
				BtnPlaneRedClicked();	
			}
		}
	}
	
	/// <summary>
	/// Returns null when no count is saved. Otherwise it builds one Player per index from 0 to
	/// count-1 through Player(int), the same indices that SaveGameSettings passes to SaveBriefData.
	/// </summary>
	private List<Player> RestorePlayerData()
	{
		int playerCount = PlayerPrefs.GetInt(PrefName.LastPlayerCount, 0);
		
		if(playerCount > 0)	{
			List<Player> playerList = new List<Player>();
			Player player;
			for(int i=0; i<playerCount; i++)	{
				player = new Player(i);
				playerList.Add(player);
			}
			return playerList;
		}	else	{
			return null;	
		}
	}
    #endregion

    #region difficulty
    private void InitDifficulty()
    {
        // The stored int is cast back to Difficulty. Any unmatched value falls to the default
        // branch and selects the first button.
        Difficulty difficulty = (Difficulty)PlayerPrefs.GetInt(PrefName.Difficulty, 0);
        switch (difficulty)
        {
            case Difficulty.EASY: this.radDiffculty1.Value = true; break;
            case Difficulty.NORMAL: this.radDiffculty2.Value = true; break;
            case Difficulty.HARD: this.radDiffculty3.Value = true; break;
            default: this.radDiffculty1.Value = true; break;
        }
    }

    private void SetDifficulty()
    {
        // If neither the second nor the third button is on, difficulty falls back to EASY.
        if (this.radDiffculty2.Value)
        {
            this.gameUtil.difficulty = Difficulty.NORMAL;
        }
        else if (this.radDiffculty3.Value)
        {
            this.gameUtil.difficulty = Difficulty.HARD;
        }
        else
        {
            this.gameUtil.difficulty = Difficulty.EASY;
        }
    }
    #endregion

    #region more options
	public void BtnMoreClicked()
	{
		if(!isShowingMoreDialog)
		{
			audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
            this.guiUtil.ShowDialog(this.dialogOptionsMore);

            // Re-applies the stored take-off index, so the dialog opens showing the last saved or
            // confirmed choice.
            this.SetTakeOffButtons();

			isShowingMoreDialog = true;
		}
	}

    public void BtnMoreOkClicked()
    {
        this.audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
        // Confirming applies the take-off choice to GameUtil at once, before the dialog closes and
        // Start is unblocked.
        this.SetTakeOffNumbers();
        this.isShowingMoreDialog = false;
        this.guiUtil.HideDialog(this.dialogOptionsMore);
    }

    private void SetTakeOffButtons()
    {
        if (takeOffIndex == 1)
        {
            this.radTakeOff3.Value = true;
        }
        else if (takeOffIndex == 2)
        {
            this.radTakeOff2.Value = true;
        }
        else
        {
            this.radTakeOff1.Value = true;
        }
    }

    private void SetTakeOffNumbers()
    {
        // Example: the second button gives 2, the third gives 1, and the first button or no
        // selection gives 3.
        takeOffIndex = 3;

        if (this.radTakeOff2.Value)
        {
           takeOffIndex = 2;
        }
        else if (this.radTakeOff3.Value)
        {
            takeOffIndex = 1;
        }
        else
        {
            takeOffIndex = 3;
        }

        gameUtil.SetTakeOffNumbers(takeOffIndex);
    }
	#endregion
	
    #region save and restore game state
    private void SaveGameSettings()
    {
        PlayerPrefs.SetInt(PrefName.Difficulty, (int)gameUtil.difficulty);
        // Saves the count of gameUtil.takeOffNums, which OnEnable later reads back as
        // takeOffIndex.
        PlayerPrefs.SetInt(PrefName.TakeOffNum, gameUtil.takeOffNums.Count);

        // Player data is written only when there are players, so an empty list leaves the earlier
        // saved count in place.
        if (gameUtil.players != null && gameUtil.players.Count > 0)
        {
            PlayerPrefs.SetInt(PrefName.LastPlayerCount, gameUtil.players.Count);
            int index = 0;
            foreach (Player player in gameUtil.players)
            {
                player.SaveBriefData(index);
                index ++;
            }
        }
    }
    #endregion
    
    #region localization
    protected override void UpdateLocalizedImages()
    {
        this.imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset("options_top");
        this.imgDialogSettingsTop.renderer.material.mainTexture = (Texture)Language.GetAsset("dialog_title_more_settings"); 
    }
    #endregion
}
