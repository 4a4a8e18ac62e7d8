using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens and dialogs: language changes, dialogs shown and hidden, and the short messages of
/// the game (bonus roll, three sixes).
/// </summary>
public class GUIUtil
{
	private static GUIUtil instance;
	
	private List<GUIObject> guiObjects = new List<GUIObject>();
	private SimpleSprite msgBonusRoll;
	private SimpleSprite msg6x3;
	
	/// <summary>
	/// How long a message stays shown, in seconds.
	/// </summary>
	private const float MessageTime = 1.5f;
	
	public static GUIUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new GUIUtil();
		}
		return instance;
	}
	
	#region screens and dialogs
	public void RegisterGUIObject(GUIObject guiObject)
	{
		if (!guiObjects.Contains(guiObject))
		{
			guiObjects.Add(guiObject);
		}
	}
	
	/// <summary>
	/// Every screen refreshes its texts and images in the new language when it is next shown.
	/// </summary>
	public void SwtichLanguage()
	{
		foreach (GUIObject guiObject in guiObjects)
		{
			guiObject.NotifyLanguageChanged();
		}
	}
	
	public void ShowDialog(GameObject dialog)
	{
		dialog.SetActiveRecursively(true);
	}
	
	public void HideDialog(GameObject dialog)
	{
		dialog.SetActiveRecursively(false);
	}
	#endregion
	
	#region messages
	public void RegisterMessageObjects(SimpleSprite bonusRoll, SimpleSprite rolled6x3)
	{
		msgBonusRoll = bonusRoll;
		msg6x3 = rolled6x3;
		msgBonusRoll.Hide(true);
		msg6x3.Hide(true);
	}
	
	/// <summary>
	/// Shows the message's sprite for a moment, then hides it.
	/// </summary>
	public void ShowMessage(MessageType type)
	{
		SimpleSprite message = type == MessageType.BonusRoll ? msgBonusRoll : msg6x3;
		message.Hide(false);
		GameUtil.GetInstance().gameController.StartCoroutine(HideMessageWithDelay(message));
	}
	
	private IEnumerator HideMessageWithDelay(SimpleSprite message)
	{
		yield return new WaitForSeconds(MessageTime);
		message.Hide(true);
	}
	#endregion
}
