// Stand-in for the phone's Flurry analytics plug-in: sessions and events are printed.
using System;

public static class FlurryBinding
{
	public static void startSession(string apiKey)
	{
		Console.WriteLine("Flurry: session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Console.WriteLine("Flurry: " + eventName);
	}
}
