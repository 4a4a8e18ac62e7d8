// Stand-in for the phone's local notifications plug-in: what is scheduled or cleared is printed.
using System;

public static class IOSPushNotificationBinding
{
	public static void AddLocalNotification(string message, int secondsFromNow)
	{
		Console.WriteLine("Notification in " + secondsFromNow + " s: " + message);
	}

	public static void ClearNotificationBadges()
	{
		Console.WriteLine("Notification badges cleared");
	}
}
