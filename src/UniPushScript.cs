using System;
using Notifications;

/// <summary>
/// Schedules the game's local notifications on the device: the lives-full reminder and one
/// reminder per building under construction.
/// </summary>
public static class UniPushScript
{
	// One id for the lives reminder and one per building group, so that scheduling again replaces
	// the earlier reminder instead of stacking a second one.
	private const int HEART_ID = 1;
	private const int BUILDING_ID_BASE = 100;

	public static void init()
	{
		LocalNotifications.Initialize ();
	}

	public static void SetupHeartNotification(string title, string message, DateTime fireTime)
	{
		init ();
		LocalNotifications.Schedule (HEART_ID, title, message, fireTime);
	}

	public static void SetupTimedPushNotification(string title, string message, DateTime fireTime, BuildingGroup bg)
	{
		init ();
		LocalNotifications.Schedule (BUILDING_ID_BASE + (int)bg, title, message, fireTime);
	}
}
