// Stand-in for the phone's Game Center plug-in: sign-in of the player GAMECENTER_PLAYER names,
// scores kept and printed. No Game Center service is called.
using System;
using System.Collections.Generic;

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public static class GameCenterBinding
{
	private static string alias;
	private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public static bool isGameCenterAvailable()
	{
		return true;
	}

	/// <summary>
	/// Signs in the player GAMECENTER_PLAYER names; nobody when it is unset.
	/// </summary>
	public static void authenticateLocalPlayer()
	{
		alias = Environment.GetEnvironmentVariable("GAMECENTER_PLAYER");
		Console.WriteLine(isPlayerAuthenticated() ? "Game Center: signed in as " + alias : "Game Center: nobody signed in");
	}

	public static bool isPlayerAuthenticated()
	{
		return !string.IsNullOrEmpty(alias);
	}

	public static string playerAlias()
	{
		return alias;
	}

	public static string playerIdentifier()
	{
		return isPlayerAuthenticated() ? "G:" + alias : null;
	}

	public static void reportScore(long score, string leaderboardId)
	{
		scores[leaderboardId] = score;
		Console.WriteLine("Game Center: score " + score + " reported to " + leaderboardId);
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		Console.WriteLine("Game Center: leaderboard (" + timeScope + ")");
		foreach (KeyValuePair<string, long> score in scores)
		{
			Console.WriteLine("  " + score.Key + ": " + score.Value);
		}
	}
}
