/*
 * Shows the localized online multiplayer purchase message, turning each '\n' marker into a blank
 * line. OK brings in the shop panel and deactivates the dialog, and Cancel hides it.
 */
using System;
using UnityEngine;

public class DialogUnlimitedOnlineMP : GUIObject
{
	public UIPanelManager menuManager;

	public SpriteText txtMessage;

	protected override void OnEnable()
	{
		base.OnEnable();
		string text = Language.Get("dg_purchase_onlinemp");
		text = text.Replace("\\n", "\n\n");
		this.txtMessage.Text = text;
	}

	private void BtnOKClicked()
	{
		this.menuManager.BringIn("GUIShop");
		base.gameObject.SetActiveRecursively(false);
	}

	private void BtnCancelClicked()
	{
		this.guiUtil.HideDialog(base.gameObject);
	}
}
