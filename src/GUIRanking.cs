/*
 * Ranking screen shown after a match. Each enable waits 0.3 seconds, restarts the music and lays
 * out up to four finishers with plane images and, when names are available, their names. It then
 * records statistics and may offer the rating dialog. GameUtil's hasSavedPlayerStats decides
 * whether names show and whether stats are recorded here, and it is cleared once read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIRanking : GUIObject {
	#region component
	public GameObject dialogRateNow;
	public GameObject dialogFullVersion;
	public SimpleSprite imgTitle;
	public PackedSprite imgRank1;
	public PackedSprite imgRank2;
	public PackedSprite imgRank3;
	public SimpleSprite imgWinner1;
	public SimpleSprite imgWinner2;
	public SimpleSprite imgWinner3;
	public SimpleSprite imgWinner4;
	public SpriteText lblWinner1;
	public SpriteText lblWinner2;
	public SpriteText lblWinner3;
	public SpriteText lblWinner4;
	public GameObject panWinnerList;
	#endregion	
	
	#region local data
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	private AdsUtil adsUtil;
	#endregion
	
	#region initialize and trigger
	protected override void Awake()
	{
		base.Awake();
		
		this.gameUtil = GameUtil.GetInstance();
		this.audioUtil = AudioUtil.GetInstance();
		this.adsUtil = AdsUtil.GetInstance();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Started by name, passing the 0.3-second delay that InitContent waits before it builds
		// the layout.
		this.StartCoroutine("InitContent", 0.3f);	
	}

    #region initialize
    private IEnumerator InitContent(float delay)
	{	
		yield return new WaitForSeconds(delay);
		this.audioUtil.PlayBackgroundMusic();
		
		List<Player> allPlayers = this.gameUtil.players;
		List<Player> finishedPlayers = this.gameUtil.finishedPlayers;

		// Every slot is hidden first, so slots left from a match with more finishers do not stay
		// visible.
		this.imgRank1.Hide(true);
		this.imgRank2.Hide(true);
		this.imgRank3.Hide(true);		
		this.imgWinner1.Hide(true);
		this.imgWinner2.Hide(true);
		this.imgWinner3.Hide(true);
		this.imgWinner4.Hide(true);
        this.lblWinner1.Hide(true);
		this.lblWinner2.Hide(true);
		this.lblWinner3.Hide(true);
		this.lblWinner4.Hide(true);
		
		if(gameUtil.hasSavedPlayerStats)	
		{
			// With names shown, the list shifts left to x -93; otherwise it is centred at x 0.
			panWinnerList.transform.localPosition = new Vector3(-93, this.panWinnerList.transform.localPosition.y, this.panWinnerList.transform.localPosition.z);
		}	
		else	{
			panWinnerList.transform.localPosition = new Vector3(0, this.panWinnerList.transform.localPosition.y, this.panWinnerList.transform.localPosition.z);
		}
		
		if(finishedPlayers != null && finishedPlayers.Count > 0)	
		{
			// When exactly one player has not finished, that player is appended as last. For
			// example, four players with three finished fills the fourth slot.
			if(finishedPlayers.Count == allPlayers.Count - 1)	{
				foreach(Player player in allPlayers)	{
					if(finishedPlayers.Contains(player) == false)	{
						finishedPlayers.Add(player);	
						break;
					}
				}
			}
			
			imgRank1.Hide(false);
			imgWinner1.Hide(false);
			imgWinner1.transform.renderer.material.mainTexture = this.GetPlayerImage(finishedPlayers[0].colour);
			if(gameUtil.hasSavedPlayerStats)	{
				lblWinner1.Hide(false);
				lblWinner1.Text = finishedPlayers[0].Name;
			}
			if(finishedPlayers.Count > 1)	{
				imgRank2.Hide(false);
				imgWinner2.Hide(false);
				imgWinner2.transform.renderer.material.mainTexture = this.GetPlayerImage(finishedPlayers[1].colour);
				if(gameUtil.hasSavedPlayerStats)	{
					lblWinner2.Hide(false);
					lblWinner2.Text = finishedPlayers[1].Name;
				}
			}
			
			if(finishedPlayers.Count > 2)	{
				imgRank3.Hide(false);
				imgWinner3.Hide(false);
				imgWinner3.transform.renderer.material.mainTexture = this.GetPlayerImage(finishedPlayers[2].colour);
				if(gameUtil.hasSavedPlayerStats)	{
					lblWinner3.Hide(false);
					lblWinner3.Text = finishedPlayers[2].Name;
				}
			}
			
			// The fourth place gets a plane and a name but no rank badge, because only three
			// badges exist.
			if(finishedPlayers.Count > 3)	{
				imgWinner4.Hide(false);
				imgWinner4.transform.renderer.material.mainTexture = this.GetPlayerImage(finishedPlayers[3].colour);
				if(gameUtil.hasSavedPlayerStats)	{
					lblWinner4.Hide(false);
					lblWinner4.Text = finishedPlayers[3].Name;
				}
			}   
			
			// Stats are recorded only when hasSavedPlayerStats is false, and only for the first
			// finisher.
			if(!gameUtil.hasSavedPlayerStats)	{
				this.SavePlayerWinRecord(finishedPlayers[0]);
				
			}	else	{	//避免保存胜利的玩家名称只保存了分数，显示的时候出错
				gameUtil.hasSavedPlayerStats = false;	
			}
		}
		
		this.adsUtil.HideAds();
		// A set blockRateNowDialog skips the prompt once and is reset here, so the next visit
		// checks again.
		if(!this.gameUtil.blockRateNowDialog)	{
			this.ShowRateNowDialog();
		}	else	{
			this.gameUtil.blockRateNowDialog = false;
		}
	}

    private Texture GetPlayerImage(MyColour colour)
	{
		string planeName = string.Empty;
		switch(colour)	{
			case MyColour.RED: planeName = "plane_red"; break;
			case MyColour.YELLOW: planeName = "plane_yellow"; break;
			case MyColour.BLUE: planeName = "plane_blue"; break;
			case MyColour.GREEN: planeName = "plane_green"; break;
		}
		
		// An unmatched colour gives an empty name, so the load path is only the folder prefix.
		return (Texture)Resources.Load("_Planes/" + planeName);
	}
	
	/// <summary>
	/// A null player records nothing. Otherwise FinishedTimes is bumped, and the games-played
	/// leaderboard is reported only for an authenticated player. A human winner also bumps and
	/// reports the win count, and a non-human winner bumps the loss count.
	/// </summary>
	private void SavePlayerWinRecord(Player player)
	{
		if(player != null)	
		{
			int count = PlayerPrefs.GetInt(PrefName.FinishedTimes, 0) + 1;	
			PlayerPrefs.SetInt(PrefName.FinishedTimes, count);
			if (MultiplayerUtil.GetInstance().IsPlayerAuthenticated) {
				GameCenterBinding.reportScore(count, this.gameUtil.GetLeaderBoardId("number_of_games_played"));
			}
			
			if(player.isHuman)	{
				count = PlayerPrefs.GetInt(PrefName.PlayerWinTimes, 0) + 1;
				PlayerPrefs.SetInt(PrefName.PlayerWinTimes, count);
				GameCenterBinding.reportScore(count, this.gameUtil.GetLeaderBoardId("offline_win_count"));
			}	else	{
				count = PlayerPrefs.GetInt(PrefName.PlayerLossTimes, 0) + 1;
				PlayerPrefs.SetInt(PrefName.PlayerLossTimes, count);
			}
		}
	}
	
	private void ShowRateNowDialog()
	{
		bool hasRated = PrefsUtil.GetBool(PrefName.HasRated, false);
		if(!hasRated)	{
			int gamePlayedTimes = PlayerPrefs.GetInt(PrefName.FinishedTimes, 0);
			// The prompt appears only if the player has not rated yet and the finished count is a
			// non-zero multiple of 8, such as 8, 16 or 24. A count of 0 is excluded by the > 1
			// test.
			if(gamePlayedTimes > 1 && gamePlayedTimes%8 == 0)	{
				this.guiUtil.ShowDialog(this.dialogRateNow);
			}
		}	
	}
    #endregion
    
	#endregion

	#region btn events
	public void BtnOkClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTitle.renderer.material.mainTexture = (Texture)Language.GetAsset("ranking_top");
	}
	#endregion
}
