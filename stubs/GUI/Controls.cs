// Stand-in for the GUI library: panels, sprites, labels, buttons and lists. Nothing is drawn; each
// control keeps the state that the game's scripts set and read, for the host to print.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its panels are its children; one is shown at a time.
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	public void BringIn(string panelName)
	{
		Dismiss();
		Transform panel = transform.Find(panelName);
		if (panel != null)
		{
			panel.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Hides the shown panel.
	/// </summary>
	public void Dismiss()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject panel = transform.GetChild(i).gameObject;
			if (panel.active)
			{
				panel.SetActiveRecursively(false);
			}
		}
	}
}

/// <summary>
/// What every control can do: hide itself.
/// </summary>
public class SpriteRoot : MonoBehaviour
{
	private bool hidden;

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}

public class SimpleSprite : SpriteRoot
{
}

/// <summary>
/// A sprite with animations; the index of the one played last is kept.
/// </summary>
public class PackedSprite : SpriteRoot
{
	public int animIndex = -1;

	public void PlayAnim(int index)
	{
		animIndex = index;
	}

	public void PlayAnim(int index, int frame)
	{
		animIndex = index;
	}
}

/// <summary>
/// A label. TextName is its key in the language database.
/// </summary>
public class SpriteText : SpriteRoot
{
	public string TextName = string.Empty;
	public float characterSize;
	private string text = string.Empty;

	public string Text
	{
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	/// <summary>
	/// Reads the text again from its key, in the current language.
	/// </summary>
	public void LanguageChanged()
	{
		if (!string.IsNullOrEmpty(TextName))
		{
			Text = Language.Get(TextName);
		}
	}

	public void SetFont(TextAsset fontDef, Material fontMaterial)
	{
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}
}

public class UIButton : SpriteRoot
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public bool controlIsEnabled = true;

	public void SetControlState(CONTROL_STATE state)
	{
		controlIsEnabled = state != CONTROL_STATE.DISABLED;
	}
}

/// <summary>
/// A button with numbered states.
/// </summary>
public class UIStateToggleBtn : SpriteRoot
{
	private int state;

	public void SetToggleState(int s)
	{
		state = s;
	}

	public void SetState(int s)
	{
		state = s;
	}

	/// <summary>
	/// The current state.
	/// </summary>
	public int ToggleState()
	{
		return state;
	}
}

/// <summary>
/// Setting one button of a group clears the others of that group.
/// </summary>
public class UIRadioBtn : SpriteRoot
{
	public int radioGroup;
	private bool value;

	public bool Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (value)
			{
				foreach (GameObject obj in Engine.AllObjects())
				{
					UIRadioBtn other = obj.GetComponent<UIRadioBtn>();
					if (other != null && other != this && other.radioGroup == radioGroup)
					{
						other.value = false;
					}
				}
			}
		}
	}
}

public class UIListItemContainer : MonoBehaviour
{
}

/// <summary>
/// A list whose items are clones of a prefab, made its children.
/// </summary>
public class UIScrollList : MonoBehaviour
{
	private readonly List<UIListItemContainer> items = new List<UIListItemContainer>();

	public void CreateItem(GameObject prefab)
	{
		GameObject item = (GameObject)Object.Instantiate(prefab);
		UIListItemContainer container = item.GetComponent<UIListItemContainer>() ?? item.AddComponent<UIListItemContainer>();
		item.transform.parent = transform;
		items.Add(container);
	}

	public UIListItemContainer GetItem(int index)
	{
		return items[index];
	}
}
