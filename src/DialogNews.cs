/*
 * News panel that slides between a lowered height and y -1 to show either a downloaded image or a
 * bundled fallback. Each enable bumps a counter in PlayerPrefs, and every third one opens the
 * panel automatically after two seconds. The news icon opens or closes the panel depending on its
 * current height. When the API utility holds both an image path and a link, the image is fetched
 * with WWW and a tap opens that link; otherwise the fallback image and the default link are used.
 */
using UnityEngine;
using System.Collections;

public class DialogNews : MonoBehaviour {
	
	#region component
	public SimpleSprite imgContent;
	#endregion		
	
	#region local variable
	private GameUtil gameUtil;
	private APIUtil apiUtil;
	private Vector3 targetBottomPos;
	private string defaultLink = "itms-apps://itunes.apple.com/us/app/battle-find-the-difference/id000000001";
	#endregion

	#region initialize and trigger
	private void Awake()
	{
		this.gameUtil = GameUtil.GetInstance();
		this.apiUtil = APIUtil.GetInstance();
		
		// Lowered resting height. On iPad the panel starts here, and every show or hide moves from
		// or to it.
		float yPos = -214;
		this.targetBottomPos = new Vector3(this.gameObject.transform.localPosition.x, yPos, this.gameObject.transform.localPosition.z);
	}
	
	private void Start()
	{
		if(this.gameUtil.isIPadVersion)	{
			this.gameObject.transform.localPosition = this.targetBottomPos;	
		}
	}
	
	private void OnEnable()
	{
		if(ShouldAutoShow())	{
			ShowDialog(2f);
		}
	}
	
	private bool ShouldAutoShow()
	{
		bool shouldShow = false;
		int counter = PlayerPrefs.GetInt(PrefName.NewsCounter, 0);
		counter ++;
		// Example: a stored 2 becomes 3, so the counter resets to 0 and the panel shows; a stored
		// 0 or 1 is only incremented.
		if(counter > 2)	{
			counter = 0;
			shouldShow = true;
		}
		PlayerPrefs.SetInt(PrefName.NewsCounter, counter);
		
		return shouldShow;
	}
	#endregion
	
	#region btn events
	private void BtnContentClicked()
    {
		if(GotRemoteContent())	{
			Application.OpenURL(this.apiUtil.newsImageLink);
		}	else	{
			Application.OpenURL(this.defaultLink);
		}
        // Snaps straight back to the lowered height, without the slide that the cross button uses.
        this.gameObject.transform.localPosition = targetBottomPos;
    }
	
	//关闭弹窗
	private void BtnCrossClicked()
    {
        AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.To, targetBottomPos, EZAnimation.cubicInOut, 0.8f, 0f, null, null);
    }
	
	//色丝带面包屑按钮
	private void BtnNewsClicked()
	{
		//是否已经打开了弹窗
		if(this.gameObject.transform.localPosition.y > -100)	{
			BtnCrossClicked();	
		}	else	{
			ShowDialog(0f);
		}
	}
	#endregion
	
	#region private methods
	public void ShowDialog(float delay)
	{
		// Starting from the lowered height gives every show the same slide, wherever an earlier
		// animation stopped.
		this.gameObject.transform.localPosition = targetBottomPos;	
		
		float yPos = -1;
		Vector3 targetPos = new Vector3(this.gameObject.transform.localPosition.x, yPos, this.gameObject.transform.localPosition.z);
		//神坑1, 当无法完成动画时，停不到指定位置
       	AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.To, targetPos, EZAnimation.cubicInOut, 0.9f, delay, null, null);
		
		if(GotRemoteContent())	{
			this.StartCoroutine(LoadRemoteContent());	
		}	else	{
			this.imgContent.renderer.material.mainTexture = (Texture)Language.GetAsset("news_find_the_difference");
		}
		
		//避免弹窗的自动弹出和手动点图标弹出打架，将变量设为0
		PlayerPrefs.SetInt(PrefName.NewsCounter, 0);
    }
	
	private bool GotRemoteContent()
	{
		if(this.apiUtil.newsImagePath.Equals(string.Empty) || this.apiUtil.newsImageLink.Equals(string.Empty))	{
			return false;	
		}
		return true;
	}		
	
	private IEnumerator LoadRemoteContent()
    {
		WWW www = new WWW(this.apiUtil.newsImagePath);
		yield return www;
		// If the download fails or yields no texture, the previous texture stays.
		if(www != null && string.IsNullOrEmpty(www.error) && www.texture != null)	{
			this.imgContent.renderer.material.mainTexture = www.texture;
		}
    }
	#endregion	
}
