using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host: plays the engine's part. It loads scene MainScreen, runs its frames and does what a
/// user does, one command a line from standard input; the end of input quits the game.
/// </summary>
public static class Program
{
	private static readonly Vector3 screenCentre = new Vector3(320f, 480f, 0f);
	private const string HelpText = "commands: click OBJECT METHOD | select OBJECT | panel [NAME] | tap OBJECT | plane COLOUR INDEX"
		+ " | drag DX DY | pinch in|out [FRAMES] | dice N | wait SECONDS | show | pause | resume | quit";

	public static void Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Console.OutputEncoding = new UTF8Encoding(false);
		MainScreen.Load();
		Engine.RunFrame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			if (words[0] == "quit")
			{
				break;
			}
			try
			{
				Run(words);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine(HelpText);
			}
		}
		Engine.Quit();
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
		case "click":
			WithObject(words[1], obj => obj.SendMessage(words[2]));
			break;
		case "select":
			WithObject(words[1], obj => obj.GetComponent<UIRadioBtn>().Value = true);
			break;
		case "panel":
			UIPanelManager manager = GameObject.Find("GUIPanels").GetComponent<UIPanelManager>();
			GameObject dialog = words.Length > 1 ? Engine.AllObjects().Find(obj => obj.name == words[1] && obj.transform.parent == null) : null;
			if (dialog != null)
			{
				// a button of the scene may show a dialog as well
				GUIUtil.GetInstance().ShowDialog(dialog);
			}
			else if (words.Length > 1)
			{
				manager.BringIn(words[1]);
			}
			else
			{
				manager.Dismiss();
			}
			Engine.RunFrame();
			break;
		case "tap":
			WithObject(words[1], Tap);
			break;
		case "plane":
			TapPlane(words[1], int.Parse(words[2]));
			break;
		case "drag":
			Drag(float.Parse(words[1]), float.Parse(words[2]));
			break;
		case "pinch":
			Pinch(words[1] == "out", words.Length > 2 ? int.Parse(words[2]) : 15);
			break;
		case "dice":
			GameObject.Find("Board").GetComponent<GameController>().toRoll = int.Parse(words[1]);
			break;
		case "wait":
			Engine.Run(float.Parse(words[1]));
			break;
		case "show":
			Screenshot.Print();
			break;
		case "pause":
		case "resume":
			Engine.Pause(words[0] == "pause");
			Engine.RunFrame();
			break;
		default:
			Console.WriteLine(HelpText);
			break;
		}
	}

	/// <summary>
	/// Does the action on the active object of that name, then runs a frame.
	/// </summary>
	private static void WithObject(string name, Action<GameObject> action)
	{
		GameObject obj = GameObject.Find(name);
		if (obj == null)
		{
			Console.WriteLine("no active object " + name);
			return;
		}
		action(obj);
		Engine.RunFrame();
	}

	#region pointer
	/// <summary>
	/// Touches the object for one frame and lets go.
	/// </summary>
	private static void Tap(GameObject obj)
	{
		Physics.objectUnderPointer = obj;
		Input.SetMouse(true, screenCentre);
		Engine.RunFrame();
		Input.SetMouse(false, screenCentre);
		Engine.RunFrame();
	}

	private static void TapPlane(string colour, int index)
	{
		List<Player> players = GameUtil.GetInstance().players;
		Player player = players == null ? null : players.Find(p => p.colour.ToString().Equals(colour, StringComparison.OrdinalIgnoreCase));
		if (player == null || player.planes == null || index < 0 || index >= player.planes.Count)
		{
			Console.WriteLine("no plane " + colour + " " + index);
			return;
		}
		Tap(player.planes[index].gameObject);
	}

	/// <summary>
	/// Presses on the board at the screen's centre and moves by DX, DY pixels over ten frames.
	/// </summary>
	private static void Drag(float dx, float dy)
	{
		Physics.objectUnderPointer = GameObject.Find("ImgBoard");
		Input.SetMouse(true, screenCentre);
		Engine.RunFrame();
		for (int i = 1; i <= 10; i++)
		{
			Input.SetMouse(true, screenCentre + new Vector3(dx * i / 10f, dy * i / 10f, 0f));
			Engine.RunFrame();
		}
		Input.SetMouse(false, screenCentre + new Vector3(dx, dy, 0f));
		Engine.RunFrame();
	}

	/// <summary>
	/// Two fingers move apart (out) or together (in) by 10 pixels a frame, for half a second
	/// unless another number of frames is given.
	/// </summary>
	private static void Pinch(bool isOut, int frames)
	{
		float step = isOut ? 10f : -10f;
		for (int i = 1; i <= frames; i++)
		{
			Touch left = new Touch { phase = TouchPhase.Moved, position = new Vector2(120f - step * i, 480f), deltaPosition = new Vector2(-step, 0f), deltaTime = Engine.FrameTime };
			Touch right = new Touch { phase = TouchPhase.Moved, position = new Vector2(520f + step * i, 480f), deltaPosition = new Vector2(step, 0f), deltaTime = Engine.FrameTime };
			Input.SetTouches(left, right);
			Engine.RunFrame();
		}
		Input.SetTouches();
		Engine.RunFrame();
	}
	#endregion
}
