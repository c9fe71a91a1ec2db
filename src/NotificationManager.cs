/*
 * Holds the local notification helpers. Initialize marks itself ready only once the notifications
 * XML loads with a true status. SetDefualtNotifications cancels everything, then schedules 7-day,
 * 30-day, collection and 3-day next-episode reminders. Scheduling here only logs a warning.
 */
using UnityEngine;
using System;

class NotificationManager 
{
	private static bool m_initialized = false;
	public static void Initialize() {
		// A failed load leaves the flag false, so a later call tries again.
		if(!m_initialized) {
			XmlFile NotificationsFile = new XmlFile("data/xml/notifications");
			if(NotificationsFile.status) {
				m_initialized = true;
			}
		}
	}

	public static void ScheduleLocalNotification(string id, DateTime time) 
	{
		Debug.LogWarning("Local Notifications are not supported on this platform currently");
	}
	
	public static void CancelLocalNotification(string id)
	{
	}
	
	public static void CancelAllNotifications() 
	{
	}

	public static void SetDefualtNotifications() {
		CancelAllNotifications();
		ScheduleLocalNotification("7_days", DateTime.Now.AddDays(7));
		ScheduleLocalNotification("30_days", DateTime.Now.AddDays(30));
		Collection.ScheduleCollectionNotification();
		ScheduleLocalNotification(EpisodeManager.GetNextEpisodeID(), DateTime.Now.AddDays(3));
	}
}
