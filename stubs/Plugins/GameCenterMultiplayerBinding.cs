// Stand-in for the phone's Game Center multiplayer plug-in: matches and messages go through the
// relay in stubs/GameCenterServer (GAMECENTER_SERVER), which stands in for Game Center's match
// server. What arrives is handed to the game on the main thread.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static class GameCenterMultiplayerBinding
{
	private const int ConnectTimeoutMilliseconds = 5000;

	/// <summary>
	/// The match is full: the players' ids and aliases, in the same order on every member.
	/// </summary>
	public static event Action<string[], string[]> matchFound;

	/// <summary>
	/// A member left the match: its id.
	/// </summary>
	public static event Action<string> playerLeft;

	/// <summary>
	/// The own connection to the match was lost (not raised after disconnect()).
	/// </summary>
	public static event Action connectionLost;

	private static readonly object gate = new object();
	private static Connection current;

	public static void showMatchmakerWithFilters(int minPlayers, int maxPlayers, uint playerGroup, uint playerAttributes)
	{
		disconnect();

		string server = Environment.GetEnvironmentVariable("GAMECENTER_SERVER");
		if (string.IsNullOrEmpty(server))
		{
			server = RelayLine.DefaultAddress;
		}
		Connection connection = new Connection();
		lock (gate)
		{
			current = connection;
		}
		try
		{
			string host;
			int port;
			if (!RelayLine.SplitAddress(server, out host, out port))
			{
				throw new FormatException("host:port expected");
			}
			connection.tcp = new TcpClient();
			if (!connection.tcp.ConnectAsync(host, port).Wait(ConnectTimeoutMilliseconds))
			{
				throw new TimeoutException("no answer");
			}
			connection.tcp.NoDelay = true;
			NetworkStream stream = connection.tcp.GetStream();
			connection.reader = new StreamReader(stream, new UTF8Encoding(false));
			connection.writer = new StreamWriter(stream, new UTF8Encoding(false));
		}
		catch (Exception e)
		{
			Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
			Console.WriteLine("Game Center: cannot connect to the match server at " + server + " (" + inner.Message + ")");
			if (connection.tcp != null)
			{
				connection.tcp.Close();
			}
			Engine.RunOnMainThread(() => Lost(connection));
			return;
		}

		Send(connection, new string[] { "JOIN", maxPlayers.ToString(), GameCenterBinding.playerIdentifier(), GameCenterBinding.playerAlias() });
		Thread thread = new Thread(() => Read(connection));
		thread.IsBackground = true;
		thread.Name = "Game Center relay";
		thread.Start();
	}

	/// <summary>
	/// Each other member receives it as GameObject.Find(gameObject).SendMessage(method, data).
	/// </summary>
	public static void sendMessageToAllPeers(string gameObject, string method, string data, bool reliably)
	{
		Connection connection;
		lock (gate)
		{
			connection = current;
		}
		if (connection != null)
		{
			Send(connection, new string[] { "SEND", gameObject, method, data });
		}
	}

	/// <summary>
	/// Leaves the match: the other members are told.
	/// </summary>
	public static void disconnect()
	{
		Connection connection;
		lock (gate)
		{
			connection = current;
			current = null;
		}
		if (connection != null)
		{
			connection.closedByUs = true;
			if (connection.tcp != null)
			{
				connection.tcp.Close();
			}
		}
	}

	#region connection
	/// <summary>
	/// One connection to the relay (tcp and writer null when it could not be made). What it
	/// receives after disconnect() (or a new matchmaking) closed it is no longer handed to the game.
	/// </summary>
	private class Connection
	{
		public TcpClient tcp;
		public StreamReader reader;
		public StreamWriter writer;
		public volatile bool closedByUs;
	}

	private static void Send(Connection connection, string[] fields)
	{
		if (connection.writer == null)
		{
			return;
		}
		string line = RelayLine.Make(fields) + "\n";
		try
		{
			lock (connection)
			{
				connection.writer.Write(line);
				connection.writer.Flush();
			}
		}
		catch (Exception)
		{
			// the reader thread notices the lost connection
		}
	}

	/// <summary>
	/// The reader thread: each line from the relay is handed to the main thread.
	/// </summary>
	private static void Read(Connection connection)
	{
		try
		{
			string line;
			while ((line = connection.reader.ReadLine()) != null)
			{
				Handle(connection, RelayLine.Split(line));
			}
		}
		catch (Exception)
		{
			// closed by disconnect() or lost
		}
		connection.tcp.Close();
		if (!connection.closedByUs)
		{
			Engine.RunOnMainThread(() => Lost(connection));
		}
	}

	private static void Handle(Connection connection, string[] fields)
	{
		if (fields[0] == "MATCH")
		{
			int count = (fields.Length - 1) / 2;
			string[] ids = new string[count];
			string[] aliases = new string[count];
			for (int i = 0; i < count; i++)
			{
				ids[i] = fields[1 + 2 * i];
				aliases[i] = fields[2 + 2 * i];
			}
			HandOn(connection, () =>
			{
				Console.WriteLine("Game Center: match found (" + count + " players)");
				Action<string[], string[]> handler = matchFound;
				if (handler != null)
				{
					handler(ids, aliases);
				}
			});
		}
		else if (fields[0] == "MSG" && fields.Length >= 4)
		{
			string objectName = fields[1];
			string methodName = fields[2];
			string data = fields[3];
			HandOn(connection, () =>
			{
				GameObject target = GameObject.Find(objectName);
				if (target != null)
				{
					target.SendMessage(methodName, data);
				}
			});
		}
		else if (fields[0] == "LEFT" && fields.Length >= 2)
		{
			string id = fields[1];
			HandOn(connection, () =>
			{
				Console.WriteLine("Game Center: player " + id + " left");
				Action<string> handler = playerLeft;
				if (handler != null)
				{
					handler(id);
				}
			});
		}
	}

	/// <summary>
	/// Runs the action on the main thread unless disconnect() has closed the connection by then.
	/// </summary>
	private static void HandOn(Connection connection, Action action)
	{
		Engine.RunOnMainThread(() =>
		{
			if (!connection.closedByUs)
			{
				action();
			}
		});
	}

	/// <summary>
	/// On the main thread: the connection failed or closed without disconnect().
	/// </summary>
	private static void Lost(Connection connection)
	{
		if (connection.closedByUs)
		{
			return;
		}
		lock (gate)
		{
			if (current == connection)
			{
				current = null;
			}
		}
		Console.WriteLine("Game Center: connection lost");
		Action handler = connectionLost;
		if (handler != null)
		{
			handler();
		}
	}
	#endregion
}
