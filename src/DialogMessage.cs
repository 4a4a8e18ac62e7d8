/*
 * Message dialog whose label is filled either from a language key or from a literal string; the OK
 * button deactivates it.
 */
using UnityEngine;

//use a gameobject to emulate a dialog
public class DialogMessage : GUIObject {
	#region components
	public SpriteText lblMessage;
	#endregion
	
	#region local data
	private string message;
	#endregion
	
	#region branch of hierachy
	protected override void OnEnable()
	{
		base.OnEnable();	
	}
	
	//设定为language_database中的键值
	public void SetMessageName(string msgName)
	{
		this.lblMessage.TextName = msgName;
		this.lblMessage.Text = Language.Get(msgName);
	}
	
	//设定为一个实际的字符串
	public void SetMessage(string msg)
	{
		this.message = msg;
		// Clearing TextName means the label keeps no key left over from an earlier SetMessageName
		// call.
		lblMessage.TextName = string.Empty;
		lblMessage.Text = this.message;
	}
	#endregion

	#region btn events
	public void BtnOKClicked()
	{
		base.gameObject.SetActiveRecursively(false);
	}
	#endregion
}
