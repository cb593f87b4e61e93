/*
 * Singleton component holding an app id and an event for opening the app from a remote
 * notification.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Network;

namespace Lanretor.Notifications
{
	public class OneSignalManager : Lanretor.Util.SingletonBehaviour<OneSignalManager>
	{
		public event Action<OneSignalManager> OpenedFromRemoteNotification
		{
			add
			{
				// Removing before adding keeps repeated subscriptions from registering the same
				// handler twice.
				_openedFromRemoteNotification -= value;
				_openedFromRemoteNotification += value;
			}
			remove
			{
				_openedFromRemoteNotification -= value;
			}
		}

		public string appId;
		private Action<OneSignalManager> _openedFromRemoteNotification;

		protected override void SingleAwake()
		{
			base.SingleAwake();
		}
	}
}
