// Stand-in for the device's local notifications: records and logs what it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Notifications
{
	public class ScheduledNotification
	{
		public int id;
		public string title;
		public string message;
		public DateTime fireTime;
	}

	public static class LocalNotifications
	{
		public static bool initialized;

		public static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

		public static void Initialize()
		{
			if (initialized)
				return;
			initialized = true;
			Debug.Log("Notifications: initialized");
		}

		/// <summary>
		/// A notification with the same id replaces the one scheduled before it, as on the device.
		/// </summary>
		public static void Schedule(int id, string title, string message, DateTime fireTime)
		{
			scheduled.RemoveAll(n => n.id == id);
			scheduled.Add(new ScheduledNotification { id = id, title = title, message = message, fireTime = fireTime });
			Debug.Log("Notifications: scheduled " + id + " \"" + title + "\" \"" + message + "\" at " + fireTime.ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}
}
