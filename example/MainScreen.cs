using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene MainScreen in code, as the engine would load it from the editor's scene file.
/// </summary>
public static class MainScreen
{
	private static readonly string[] panels = {"GUIMainMenu", "GUIOptions", "GUIMultiplayerTypes", "GUIOMLoading",
		"GUIRanking", "GUIStats", "GUISettings", "GUIRules", "GUIAboutUs", "GUIShop"};
	private static readonly string[] dialogs = {"DialogMessage", "DialogSettings", "DialogPlayerWin", "DialogRateNow",
		"DialogFullVersion", "DialogUnlimitedOnlineMP", "DialogOptionsMore"};
	private static readonly string[] colours = {"Red", "Yellow", "Blue", "Green"};

	public static void Load()
	{
		Engine.LoadScene(Build);
	}

	private static void Build()
	{
		Create("MainController", null);
		GameObject camera = Create("MainCamera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);

		GameObject board = Create("Board", typeof(GameController));
		Create("ImgBoard", typeof(SimpleSprite)).transform.parent = board.transform;
		foreach (string colour in colours)
		{
			GameObject info = Create("BtnPlayerInfo" + colour, null);
			info.tag = "BtnPlayerInfo";
			info.transform.parent = board.transform;
		}
		Create("GUIHUD", null).active = false;
		Create("GameCenterController", null);

		GameObject manager = Create("GUIPanels", typeof(UIPanelManager));
		foreach (string name in panels)
		{
			GameObject panel = Create(name, null);
			panel.transform.parent = manager.transform;
			panel.active = name == "GUIMainMenu";
		}
		GameObject news = Create("DialogNews", null);
		news.transform.parent = manager.transform.Find("GUIMainMenu");
		news.transform.localPosition = new Vector3(0f, -214f, 0f);
		foreach (string name in dialogs)
		{
			Create(name, null).active = false;
		}

		RegisterPrefabs();
		FillFields();
		SetRadioGroups();
		// a label with fixed text is known by its key, so it follows a language switch
		manager.transform.Find("GUIAboutUs").GetComponent<GUIAboutUs>().txtGameName.TextName = "game_title";
	}

	/// <summary>
	/// An object with the script of its name, where there is one, and the given component.
	/// </summary>
	private static GameObject Create(string name, Type component)
	{
		GameObject obj = new GameObject(name);
		Type script = typeof(GameController).Assembly.GetType(name);
		if (script != null && typeof(MonoBehaviour).IsAssignableFrom(script))
		{
			obj.AddComponent(script);
		}
		if (component != null)
		{
			obj.AddComponent(component);
		}
		return obj;
	}

	private static void RegisterPrefabs()
	{
		foreach (string colour in colours)
		{
			GameObject plane = Create("Plane" + colour, typeof(PlaneController));
			plane.AddComponent<PackedSprite>();
			plane.tag = "Plane";
			plane.transform.position = new Vector3(0f, 0f, 15f);
			Resources.Register("_Prefabs/Plane" + colour, plane);
		}
		GameObject rule = Create("RuleItem", null);
		Create("txtRule", typeof(SpriteText)).transform.parent = rule.transform;
		Resources.Register("_Prefabs/RuleItem", rule);
		GameObject.Find("GUIPanels").transform.Find("GUIRules").GetComponent<GUIRules>().rulePrefab = rule;
	}

	/// <summary>
	/// Every empty public field of the scene's scripts: the scene object of that name, or the
	/// scene's only script of that type (not a control), else a child made for it (under GUIHUD for
	/// the board's).
	/// </summary>
	private static void FillFields()
	{
		List<GameObject> sceneObjects = Engine.AllObjects();
		Transform hud = sceneObjects.Find(obj => obj.name == "GUIHUD").transform;
		foreach (GameObject obj in sceneObjects)
		{
			MonoBehaviour script = obj.GetComponent<MonoBehaviour>();
			if (script != null)
			{
				foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (field.GetValue(script) == null && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
					{
						Transform parent = script is GameController ? hud : obj.transform;
						field.SetValue(script, Find(sceneObjects, field) ?? MakeChild(parent, field));
					}
				}
			}
		}
	}

	private static object Find(List<GameObject> sceneObjects, FieldInfo field)
	{
		GameObject named = sceneObjects.Find(obj => obj.name.Equals(field.Name, StringComparison.OrdinalIgnoreCase));
		if (named != null)
		{
			return field.FieldType == typeof(GameObject) ? named : (object)named.GetComponent(field.FieldType);
		}
		if (field.FieldType == typeof(GameObject) || typeof(SpriteRoot).IsAssignableFrom(field.FieldType))
		{
			return null;
		}
		List<Component> found = new List<Component>();
		foreach (GameObject obj in sceneObjects)
		{
			Component component = obj.GetComponent(field.FieldType);
			if (component != null)
			{
				found.Add(component);
			}
		}
		return found.Count == 1 ? found[0] : null;
	}

	private static object MakeChild(Transform parent, FieldInfo field)
	{
		GameObject child = new GameObject(field.Name);
		child.transform.parent = parent;
		if (field.FieldType != typeof(GameObject))
		{
			return child.AddComponent(field.FieldType);
		}
		if (field.Name == "aniDice")
		{
			child.AddComponent<PackedSprite>();
		}
		return child;
	}

	/// <summary>
	/// A colour's Human, Computer and None buttons are a group, as are the difficulties, the
	/// take-off numbers and the languages.
	/// </summary>
	private static void SetRadioGroups()
	{
		List<string[]> groups = new List<string[]>();
		foreach (string colour in colours)
		{
			groups.Add(new string[] {"rad" + colour + "H", "rad" + colour + "A", "rad" + colour + "N"});
		}
		groups.Add(new string[] {"radDiffculty1", "radDiffculty2", "radDiffculty3"});
		groups.Add(new string[] {"radTakeOff1", "radTakeOff2", "radTakeOff3"});
		groups.Add(new string[] {"radEnglish", "radTChinese", "radSChinese"});
		foreach (GameObject obj in Engine.AllObjects())
		{
			UIRadioBtn radio = obj.GetComponent<UIRadioBtn>();
			if (radio != null)
			{
				radio.radioGroup = groups.FindIndex(group => Array.IndexOf(group, obj.name) > -1);
			}
		}
	}
}
