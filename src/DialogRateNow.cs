/*
 * Shows a localized request to rate the game with the player's finish count filled in. Declining
 * only hides the dialog, while accepting saves the rated flag and opens a review page.
 */
using System;
using UnityEngine;

public class DialogRateNow : GUIObject
{
	public SimpleSprite imgTitle;

	public SpriteText txtMessage;

	protected override void OnEnable()
	{
		base.OnEnable();
		int finishedTimes = PlayerPrefs.GetInt(PrefName.FinishedTimes, 0);
		string text = Language.Get("dgcomment_pls_comment");
		text = text.Replace("\\n", "\n");
		// Each '#' becomes the saved finish count, which is 0 if none was ever stored.
		text = text.Replace("#", finishedTimes + string.Empty);
		this.txtMessage.Text = text;
	}

	private void BtnNextTimeClicked()
	{
		this.guiUtil.HideDialog(base.gameObject);
	}

	private void BtnRateNowClicked()
	{
		PrefsUtil.SetBool(PrefName.HasRated, true);
		string url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_STORE_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
		Application.OpenURL(url);
		base.gameObject.SetActiveRecursively(false);
	}

	protected override void UpdateLocalizedImages()
	{
		this.imgTitle.renderer.material.mainTexture = (Texture)Language.GetAsset("dialog_rate_now");
	}
}
