// Stand-in for the Android local-notifications plugin (device): scheduled notifications are
// printed; nothing is shown.
using System;
using UnityEngine;

public static class NotificationHandler
{
	public enum NotificationExecuteMode { Default }

	public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode) {
		Console.WriteLine("Notification " + id + " scheduled in " + delaySeconds + " s: " + title + ": " + message);
	}

	public static void CancelNotification(int id) {
		Console.WriteLine("Notification " + id + " cancelled");
	}
}
