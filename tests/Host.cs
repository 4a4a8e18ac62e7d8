using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// The host (example) started as a user starts it: commands on its standard input, what it
/// prints read back. Each host keeps its prefs in a file of its own unless one is given.
/// </summary>
public sealed class Host : IDisposable
{
	public static readonly string ApiUrl = "file://" + Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/api"));
	public readonly string PrefsFile;
	private static readonly List<string> prefsFiles = new List<string>();
	private readonly Process process;
	private readonly StringBuilder output = new StringBuilder();
	private int read;

	/// <param name="environment">NAME=value settings; API_URL, GAMECENTER_PLAYER and GAMECENTER_SERVER are unset otherwise.</param>
	public Host(string prefsFile = null, params string[] environment)
	{
		PrefsFile = prefsFile ?? NewPrefsFile();
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		info.WorkingDirectory = Path.GetTempPath();
		info.Environment["PLAYERPREFS_FILE"] = PrefsFile;
		info.Environment.Remove("API_URL");
		info.Environment.Remove("GAMECENTER_PLAYER");
		info.Environment.Remove("GAMECENTER_SERVER");
		foreach (string setting in environment)
		{
			info.Environment[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
		}
		process = new Process { StartInfo = info };
		process.OutputDataReceived += (sender, e) =>
		{
			lock (output)
			{
				output.Append(e.Data).Append('\n');
				Monitor.PulseAll(output);
			}
		};
		process.Start();
		process.BeginOutputReadLine();
	}

	/// <summary>
	/// A prefs file of a test's own, deleted when the tests end.
	/// </summary>
	public static string NewPrefsFile()
	{
		lock (prefsFiles)
		{
			if (prefsFiles.Count == 0)
			{
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => prefsFiles.ForEach(File.Delete);
			}
			prefsFiles.Add(Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
			return prefsFiles[prefsFiles.Count - 1];
		}
	}

	/// <summary>
	/// Sends the commands and a show; returns what was printed since the last call, up to the end
	/// of that show.
	/// </summary>
	public string Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			process.StandardInput.WriteLine(command);
		}
		process.StandardInput.WriteLine("show");
		process.StandardInput.Flush();
		return ReadUntil("=== end\n");
	}

	/// <summary>
	/// Quits (the end of input) and returns what was printed since the last call.
	/// </summary>
	public string Quit()
	{
		process.StandardInput.Close();
		Assert(process.WaitForExit(60000), "the host did not quit");
		process.WaitForExit();
		return ReadUntil(null);
	}

	/// <summary>
	/// A whole run from a new start: the commands and a show, then the end of input. The prefs
	/// file stays for the next start.
	/// </summary>
	public static string Play(string prefsFile, params string[] commands)
	{
		using (Host host = new Host(prefsFile))
		{
			return host.Do(commands) + host.Quit();
		}
	}

	private string ReadUntil(string end)
	{
		lock (output)
		{
			DateTime deadline = DateTime.Now.AddSeconds(120);
			int found;
			while ((found = end == null ? output.Length : output.ToString().IndexOf(end, read)) < 0)
			{
				Assert(Monitor.Wait(output, deadline - DateTime.Now), "no answer from the host: " + output.ToString(read, output.Length - read));
			}
			int stop = end == null ? found : found + end.Length;
			string text = output.ToString(read, stop - read);
			read = stop;
			Assert(!text.Contains("Exception:"), text);
			return text;
		}
	}

	private static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			throw new Xunit.Sdk.XunitException(message);
		}
	}

	public void Dispose()
	{
		if (!process.HasExited)
		{
			process.Kill();
		}
		process.Dispose();
	}
}
