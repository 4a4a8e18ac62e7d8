// Stand-in for Game Center's match server: a TCP relay that puts players who ask for a match of
// the same size together and forwards each member's messages to the other members.
//
// Address: first argument host:port, else GAMECENTER_SERVER, else 127.0.0.1:47100 (port 0: any
// free port). Prints "listening on HOST:PORT" first. Protocol: UTF-8 lines ending in \n, fields
// separated by TAB; inside a field \ TAB and newline are written \\ \t \n.
//   client -> relay: JOIN size playerId alias | SEND objectName methodName data
//   relay -> client: MATCH id1 alias1 id2 alias2 ... | MSG objectName methodName data | LEFT playerId
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Program
{
	/// <summary>
	/// Taken while the waiting lists or a match change and while MATCH lines are sent or messages
	/// forwarded, so a member gets its MATCH line before any message of its match.
	/// </summary>
	private static readonly object gate = new object();
	private static readonly Dictionary<int, List<Client>> waiting = new Dictionary<int, List<Client>>();
	private static readonly Dictionary<int, Match> matches = new Dictionary<int, Match>();
	private static int lastMatchId;

	public static int Main(string[] args)
	{
		string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMECENTER_SERVER");
		if (string.IsNullOrEmpty(address))
		{
			address = RelayLine.DefaultAddress;
		}
		IPAddress ip;
		int port;
		if (!ParseAddress(address, out ip, out port))
		{
			Console.Error.WriteLine("bad address (host:port expected): " + address);
			return 2;
		}

		TcpListener listener = new TcpListener(ip, port);
		try
		{
			listener.Start();
		}
		catch (SocketException e)
		{
			Console.Error.WriteLine("cannot listen on " + address + ": " + e.Message);
			return 1;
		}
		IPEndPoint local = (IPEndPoint)listener.LocalEndpoint;
		Console.WriteLine("listening on " + local.Address + ":" + local.Port);
		Console.Out.Flush();

		while (true)
		{
			TcpClient tcp = listener.AcceptTcpClient();
			Client client = new Client(tcp);
			Thread thread = new Thread(() => Serve(client));
			thread.IsBackground = true;
			thread.Start();
		}
	}

	private static bool ParseAddress(string address, out IPAddress ip, out int port)
	{
		ip = null;
		string host;
		if (!RelayLine.SplitAddress(address, out host, out port))
		{
			return false;
		}
		if (IPAddress.TryParse(host, out ip))
		{
			return true;
		}
		try
		{
			foreach (IPAddress candidate in Dns.GetHostAddresses(host))
			{
				if (ip == null || candidate.AddressFamily == AddressFamily.InterNetwork)
				{
					ip = candidate;
				}
			}
		}
		catch (SocketException)
		{
		}
		return ip != null;
	}

	#region connections
	private static void Serve(Client client)
	{
		try
		{
			string line;
			while ((line = client.reader.ReadLine()) != null)
			{
				string[] fields = RelayLine.Split(line);
				if (fields[0] == "JOIN" && fields.Length >= 4)
				{
					Join(client, fields[1], fields[2], fields[3]);
				}
				else if (fields[0] == "SEND" && fields.Length >= 4)
				{
					Forward(client, fields[1], fields[2], fields[3]);
				}
				else if (line.Length > 0)
				{
					Console.WriteLine("ignored line: " + line);
				}
			}
		}
		catch (Exception)
		{
			// the connection failed: the same as closed
		}
		finally
		{
			Leave(client);
			client.Close();
		}
	}

	private static void Join(Client client, string sizeText, string playerId, string alias)
	{
		int size;
		if (!int.TryParse(sizeText, out size) || size < 1)
		{
			Console.WriteLine("ignored JOIN with size " + sizeText);
			return;
		}
		lock (gate)
		{
			if (client.waitingSize != 0 || client.match != null)
			{
				Console.WriteLine("ignored second JOIN of " + client.playerId);
				return;
			}
			client.playerId = playerId;
			client.alias = alias;
			List<Client> list;
			if (!waiting.TryGetValue(size, out list))
			{
				list = new List<Client>();
				waiting[size] = list;
			}
			list.Add(client);
			client.waitingSize = size;
			Console.WriteLine("join " + playerId + " (" + alias + ") for " + size + " players: " + list.Count + "/" + size);
			if (list.Count < size)
			{
				return;
			}

			waiting.Remove(size);
			Match match = new Match();
			match.id = ++lastMatchId;
			match.members.AddRange(list);
			matches[match.id] = match;
			List<string> fields = new List<string>();
			fields.Add("MATCH");
			foreach (Client member in match.members)
			{
				member.waitingSize = 0;
				member.match = match;
				fields.Add(member.playerId);
				fields.Add(member.alias);
			}
			string matchLine = RelayLine.Make(fields.ToArray());
			foreach (Client member in match.members)
			{
				member.Send(matchLine);
			}
			Console.WriteLine("match " + match.id + ": " + string.Join(", ", match.members.ConvertAll(m => m.playerId)));
		}
	}

	private static void Forward(Client client, string objectName, string methodName, string data)
	{
		lock (gate)
		{
			if (client.match == null)
			{
				return;
			}
			string line = RelayLine.Make(new string[] { "MSG", objectName, methodName, data });
			foreach (Client member in client.match.members)
			{
				if (member != client)
				{
					member.Send(line);
				}
			}
		}
	}

	private static void Leave(Client client)
	{
		lock (gate)
		{
			if (client.waitingSize != 0)
			{
				List<Client> list;
				if (waiting.TryGetValue(client.waitingSize, out list))
				{
					list.Remove(client);
					if (list.Count == 0)
					{
						waiting.Remove(client.waitingSize);
					}
				}
				Console.WriteLine("leave " + client.playerId + " (waiting for " + client.waitingSize + " players)");
				client.waitingSize = 0;
			}
			else if (client.match != null)
			{
				Match match = client.match;
				client.match = null;
				match.members.Remove(client);
				Console.WriteLine("leave " + client.playerId + " (match " + match.id + ", " + match.members.Count + " left)");
				string line = RelayLine.Make(new string[] { "LEFT", client.playerId });
				foreach (Client member in match.members)
				{
					member.Send(line);
				}
				if (match.members.Count == 0)
				{
					matches.Remove(match.id);
					Console.WriteLine("match " + match.id + " over");
				}
			}
		}
	}
	#endregion

	private class Match
	{
		public int id;
		public readonly List<Client> members = new List<Client>();
	}

	private class Client
	{
		public readonly TcpClient tcp;
		public readonly StreamReader reader;
		private readonly StreamWriter writer;
		public string playerId;
		public string alias;
		public int waitingSize;
		public Match match;

		public Client(TcpClient tcp)
		{
			this.tcp = tcp;
			tcp.NoDelay = true;
			tcp.SendTimeout = 5000;
			NetworkStream stream = tcp.GetStream();
			reader = new StreamReader(stream, new UTF8Encoding(false));
			writer = new StreamWriter(stream, new UTF8Encoding(false));
		}

		/// <summary>
		/// Sends one line; a member whose connection failed is dropped by its own thread.
		/// </summary>
		public void Send(string line)
		{
			try
			{
				writer.Write(line + "\n");
				writer.Flush();
			}
			catch (Exception)
			{
			}
		}

		public void Close()
		{
			tcp.Close();
		}
	}
}
