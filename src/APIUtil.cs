using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's web server (API_URL): the player's region, then the news of that region, a picture
/// and the link it opens. Without an answer the news stays empty.
/// </summary>
public class APIUtil
{
	private static APIUtil instance;
	
	public string newsImagePath = string.Empty;
	public string newsImageLink = string.Empty;
	
	private MainController mainController;
	
	public static APIUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new APIUtil();
		}
		return instance;
	}
	
	private static string BaseUrl
	{
		get { return Environment.GetEnvironmentVariable("API_URL") ?? string.Empty; }
	}
	
	public void SetReferences(MainController mainController)
	{
		this.mainController = mainController;
	}
	
	/// <summary>
	/// Asks the server for the region, keeps it under Region, then fetches the news.
	/// </summary>
	public IEnumerator InitRegion()
	{
		WWW www = new WWW(BaseUrl + "/region.txt");
		yield return www;
		if (www.error == null)
		{
			PlayerPrefs.SetString(PrefName.Region, www.text.Trim());
			mainController.StartGetInfoAPI();
		}
	}
	
	/// <summary>
	/// The news answer is two lines: the picture's URL (relative to the server's) and the link.
	/// </summary>
	public IEnumerator GetInfo()
	{
		WWW www = new WWW(BaseUrl + "/news/" + PlayerPrefs.GetString(PrefName.Region, string.Empty) + ".txt");
		yield return www;
		string[] lines = www.text.Split('\n');
		if (www.error == null && lines.Length > 1)
		{
			newsImagePath = new Uri(new Uri(BaseUrl + "/"), lines[0].Trim()).ToString();
			newsImageLink = lines[1].Trim();
		}
	}
}
