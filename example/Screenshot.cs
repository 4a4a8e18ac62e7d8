/*
 * Writes a plain-text dump of the current screen state to standard output, changing nothing in the
 * scene. Print lists the active GUIPanels children and whether DialogNews is open, then passes
 * every active object to PrintObject, then calls PrintGame, and finally reads the camera, audio
 * and ads singletons. It expects the GUIPanels, Board and main camera objects to exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints what the screen shows: the panel and dialogs, every shown label's text and image's
/// texture, the disabled and enlarged buttons, the chosen radio buttons and toggles, the game, the
/// camera, the music and the ads.
/// </summary>
public static class Screenshot
{
	public static void Print()
	{
		Console.WriteLine("=== screen");
		Transform manager = GameObject.Find("GUIPanels").transform;
		List<string> shown = new List<string>();
		// Every active child is listed, so two panels showing at once print comma-separated.
		for (int i = 0; i < manager.childCount; i++)
		{
			if (manager.GetChild(i).gameObject.activeInHierarchy)
			{
				shown.Add(manager.GetChild(i).name);
			}
		}
		Console.WriteLine("panel: " + string.Join(", ", shown));
		GameObject news = GameObject.Find("DialogNews");
		if (news != null)
		{
			// MainScreen places DialogNews at y -214, so that starting position prints closed;
			// only a move above -100 counts as open.
			Console.WriteLine("news dialog: " + (news.transform.localPosition.y > -100f ? "open" : "closed"));
		}
		// AllObjects also returns inactive objects (MainScreen finds the inactive GUIHUD through
		// it), so they are filtered here.
		foreach (GameObject obj in Engine.AllObjects())
		{
			if (obj.activeInHierarchy)
			{
				PrintObject(obj);
			}
		}
		PrintGame();
		Camera camera = Camera.main;
		Console.WriteLine("camera: " + camera.transform.position.x.ToString("0") + ", " + camera.transform.position.y.ToString("0")
			+ ", size " + camera.orthographicSize.ToString("0"));
		// GameObject.Find returns null until AudioUtil has built its object, and the music then
		// prints as stopped.
		GameObject audio = GameObject.Find("AudioUtil");
		Console.WriteLine("music: " + (audio != null && audio.GetComponent<AudioSource>().isPlaying ? "playing" : "stopped")
			+ ", sound " + (AudioUtil.GetInstance().IsMute ? "off" : "on"));
		Console.WriteLine("ads: " + (AdsUtil.GetInstance().isShowingAds ? "banner shown" : "hidden"));
		Console.WriteLine("=== end");
	}

	private static void PrintObject(GameObject obj)
	{
		string name = PathOf(obj);
		// A top-level dialog prints its name before the sprite check, so it appears even without a
		// sprite.
		if (obj.transform.parent == null && obj.name.StartsWith("Dialog"))
		{
			Console.WriteLine("dialog: " + obj.name);
		}
		SpriteRoot sprite = obj.GetComponent<SpriteRoot>();
		// the game's part prints the planes; what the game moves far to the left is off the screen
		if (sprite == null || sprite.IsHidden() || obj.tag == "Plane" || obj.transform.position.x <= -640f)
		{
			return;
		}
		// Each check below is separate, so one control can print several lines, e.g. a radio
		// button that is both disabled and selected.
		SpriteText label = sprite as SpriteText;
		if (label != null && label.Text.Length > 0)
		{
			Console.WriteLine("label " + name + ": " + label.Text.Replace("\n", "\\n"));
		}
		Texture texture = obj.renderer.material.mainTexture;
		if (sprite is SimpleSprite || sprite is PackedSprite)
		{
			Console.WriteLine("image " + name + (texture != null ? ": " + texture.name : string.Empty));
		}
		UIButton button = sprite as UIButton;
		if (button != null && !button.controlIsEnabled)
		{
			Console.WriteLine("disabled " + name);
		}
		if (button != null && obj.transform.localScale.x > 1f)
		{
			Console.WriteLine("enlarged " + name);
		}
		UIRadioBtn radio = sprite as UIRadioBtn;
		if (radio != null && radio.Value)
		{
			Console.WriteLine("selected " + name);
		}
		UIStateToggleBtn toggle = sprite as UIStateToggleBtn;
		if (toggle != null)
		{
			Console.WriteLine("toggle " + name + ": " + toggle.ToggleState());
		}
	}

	/// <summary>
	/// The object's path from its top object (the panel for a panel's objects).
	/// </summary>
	private static string PathOf(GameObject obj)
	{
		string path = obj.name;
		// The walk stops below GUIPanels, so a panel's child prints as GUIMainMenu/DialogNews,
		// while objects outside it print their full path.
		for (Transform t = obj.transform.parent; t != null && t.name != "GUIPanels"; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	private static void PrintGame()
	{
		GameUtil gameUtil = GameUtil.GetInstance();
		// Before a game, or once it has ended, only the status is printed and the dice and planes
		// are skipped.
		if (gameUtil.players == null || gameUtil.status == GameStatus.ENDED)
		{
			Console.WriteLine("game: " + gameUtil.status);
			return;
		}
		PackedSprite dice = GameObject.Find("Board").GetComponent<GameController>().aniDice.GetComponent<PackedSprite>();
		// animIndex counts from zero, so frame 0 prints as dice 1.
		Console.WriteLine("game: " + gameUtil.status + ", turn " + gameUtil.CurrentPlayer.colour + ", dice " + (dice.animIndex + 1));
		foreach (Player player in gameUtil.players)
		{
			string state = player.isFinished ? " finished" : player.hasDisconnected ? " left" : string.Empty;
			Console.WriteLine("player " + player.colour + (player.isHuman ? " human" : " computer") + state);
			foreach (PlaneController plane in player.planes)
			{
				// An arrived plane prints arrived even if it has also taken off.
				string where = plane.hasReachedDestination ? "arrived" : plane.hasTakenOff ? "on the way" : "home";
				Console.WriteLine("plane " + plane.colour + " " + plane.index + ": land " + plane.currentLandIndex + ", " + where);
			}
		}
	}
}
