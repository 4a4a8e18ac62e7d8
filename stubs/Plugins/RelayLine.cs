// Part of the Game Center stand-in: the relay's address and the lines of its protocol, shared by
// the relay (stubs/GameCenterServer) and its client (GameCenterMultiplayerBinding); the engine
// stand-in's prefs file is written in the same lines. Fields are separated by TAB; inside a field
// \ TAB and newline are written \\ \t \n.
using System.Text;

public static class RelayLine
{
	public const string DefaultAddress = "127.0.0.1:47100";

	/// <summary>
	/// Splits host:port (an IPv6 host may stand in brackets); false when it is not one.
	/// </summary>
	public static bool SplitAddress(string address, out string host, out int port)
	{
		host = null;
		int colon = address.LastIndexOf(':');
		if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out port) || port < 0 || port > 65535)
		{
			port = 0;
			return false;
		}
		host = address.Substring(0, colon).Trim('[', ']');
		return true;
	}

	public static string[] Split(string line)
	{
		string[] fields = line.Split('\t');
		for (int i = 0; i < fields.Length; i++)
		{
			fields[i] = Unescape(fields[i]);
		}
		return fields;
	}

	public static string Make(string[] fields)
	{
		StringBuilder line = new StringBuilder();
		for (int i = 0; i < fields.Length; i++)
		{
			if (i > 0)
			{
				line.Append('\t');
			}
			line.Append(Escape(fields[i]));
		}
		return line.ToString();
	}

	private static string Escape(string field)
	{
		if (field == null)
		{
			return "";
		}
		return field.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
	}

	private static string Unescape(string field)
	{
		if (field.IndexOf('\\') < 0)
		{
			return field;
		}
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < field.Length; i++)
		{
			char c = field[i];
			if (c == '\\' && i + 1 < field.Length)
			{
				i++;
				c = field[i];
				if (c == 't')
				{
					c = '\t';
				}
				else if (c == 'n')
				{
					c = '\n';
				}
			}
			result.Append(c);
		}
		return result.ToString();
	}
}
