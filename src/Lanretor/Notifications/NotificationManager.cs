using System;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Events;

namespace Lanretor.Notifications
{
	public class NotificationManager : Lanretor.Util.SingletonBehaviour<NotificationManager>
	{
		public bool clearAllOnResume = true;
		public bool cancelAllOnResume = true;

		protected override void SingleAwake()
		{

#if UNITY_IOS
			NotificationServices.RegisterForLocalNotificationTypes(LocalNotificationType.Alert | LocalNotificationType.Badge | LocalNotificationType.Sound);
#endif
		}
		public void SendNotif()
		{
			ScheduleLocalNotification(1, "TalnoRa",  "Hello", 5);
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if (!pauseStatus)
			{
				if (clearAllOnResume)
				{
					ClearAllLocalNotifications();
				}
				if (cancelAllOnResume)
				{
					CancelAllLocalNotifications();
				}
			}
		}

		public void ScheduleLocalNotification(int id, string title, string message, int delay)
		{

#if UNITY_ANDROID
			AndroidLocalNotificationBridge.SendNotification(id, delay, title, message);
#elif UNITY_IPHONE
			LocalNotification notification = new LocalNotification();
			notification.fireDate = System.DateTime.Now.AddSeconds(delay);
			notification.alertBody = message;
			System.Collections.Hashtable userInfo = new System.Collections.Hashtable();
			userInfo["id"] = id;
			notification.userInfo = userInfo;
			NotificationServices.ScheduleLocalNotification(notification);
#endif
		}

		public void CancelLocalNotification(int id)
		{

#if UNITY_ANDROID
			AndroidLocalNotificationBridge.CancelNotification(id);
#elif UNITY_IPHONE
			foreach (LocalNotification scheduled in NotificationServices.scheduledLocalNotifications)
			{
				if (scheduled.userInfo != null && scheduled.userInfo.Contains("id") && System.Convert.ToInt32(scheduled.userInfo["id"]) == id)
				{
					NotificationServices.CancelLocalNotification(scheduled);
				}
			}
#endif
		}

		public void CancelAllLocalNotifications()
		{
#if UNITY_ANDROID
			AndroidLocalNotificationBridge.CancelAllNotifications();
#elif UNITY_IPHONE
			NotificationServices.CancelAllLocalNotifications();
#endif
		}

		public void ClearAllLocalNotifications()
		{
#if UNITY_IPHONE
			NotificationServices.ClearLocalNotifications();
#endif
		}
	}
}
