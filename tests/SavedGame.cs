using System.IO;
using System.Text;

/// <summary>
/// A saved local game written to a new prefs file, as the game saves one, for Continue to restore.
/// </summary>
public static class SavedGame
{
	private static readonly string[] colours = {"RED", "YELLOW", "BLUE", "GREEN"};

	/// <summary>
	/// Each player is "COLOUR human|computer P0 P1 P2 P3": a plane is "home", "arrived" or the
	/// land it stands on. The player of that index has the turn.
	/// </summary>
	public static string Write(int turn, int difficulty, params string[] players)
	{
		StringBuilder prefs = new StringBuilder();
		Add(prefs, "LastPlayerCount", players.Length);
		for (int i = 0; i < players.Length; i++)
		{
			string[] words = players[i].Split(' ');
			int colour = System.Array.IndexOf(colours, words[0]);
			Add(prefs, "PType_" + i, words[1] == "human" ? 1 : 0);
			Add(prefs, "PColour_" + i, colour);
			Add(prefs, "PFinish_" + i, players[i].Split("arrived").Length == 5 ? 1 : 0);
			for (int plane = 0; plane < 4; plane++)
			{
				string land = words[2 + plane];
				int home = 77 + colour * 5 + plane;
				string key = colour + "_" + plane;
				Add(prefs, "PlLandIndex_" + key, land == "home" || land == "arrived" ? home : int.Parse(land));
				Add(prefs, "PlHomeLandIndex_" + key, home);
				Add(prefs, "PlTakenOff_" + key, land == "home" ? 0 : 1);
				Add(prefs, "PlReachedDes_" + key, land == "arrived" ? 1 : 0);
			}
		}
		Add(prefs, "LastPlayerId", turn);
		Add(prefs, "Difficulty", difficulty);
		string file = Host.NewPrefsFile();
		File.WriteAllText(file, prefs.ToString());
		return file;
	}

	public static void Add(StringBuilder prefs, string key, int value)
	{
		prefs.Append("i\t").Append(key).Append('\t').Append(value).Append('\n');
	}
}
