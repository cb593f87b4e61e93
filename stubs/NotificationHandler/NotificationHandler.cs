// Stand-in for the Android local-notifications plugin (device): scheduled notifications are
// recorded (for tests to read) and printed; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NotificationHandler
{
	public enum NotificationExecuteMode { Default }

	public class Notification
	{
		public int Id;
		public DateTime FireTime;
		public string Title;
		public string Message;
	}

	/// <summary>The notifications scheduled and not cancelled, by id.</summary>
	public static readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

	public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode) {
		Scheduled[id] = new Notification { Id = id, FireTime = DateTime.Now.AddSeconds(delaySeconds), Title = title, Message = message };
		Console.WriteLine("Notification " + id + " scheduled in " + delaySeconds + " s: " + title + ": " + message);
	}

	public static void CancelNotification(int id) {
		Scheduled.Remove(id);
		Console.WriteLine("Notification " + id + " cancelled");
	}
}
