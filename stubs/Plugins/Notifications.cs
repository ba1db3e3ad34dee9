// Stand-in for the local notifications plug-in: keeps what is scheduled and logs it; the device's notifications are not reached.
using System.Collections.Generic;
using UnityEngine;

public class NotificationService
{
	readonly List<NotificationParams> scheduled = new List<NotificationParams>();
	string activityClassName;

	public void Init() { }
	public void SetActivityClassName(string className) => activityClassName = className;
	public void StopNotificationService() { }
	public void RemoveAllPreviousNotifications() => scheduled.Clear();

	public void CreateNotificationEvent(NotificationParams p)
	{
		scheduled.RemoveAll(n => n.Id == p.Id);
		scheduled.Add(p);
	}

	public void StartNotificationService()
	{
		Debug.Log("Notifications: " + scheduled.Count + " scheduled for " + activityClassName);
		foreach (NotificationParams p in scheduled)
			Debug.Log("Notification " + p.Id + " in " + p.DelayInSeconds + " s: " + p.Title + ": " + p.Message);
	}
}

public class NotificationParams
{
	public int Id;
	public string Title, Message, LargeIconPath;
	public bool Vibrate, Sound;
	public long DelayInSeconds;
	public Color NewIconStyleColor;
	public LedParams LEDParameters;

	public NotificationParams(int id, string ticker, string title, string message, string smallIcon)
	{
		Id = id;
		Title = title;
		Message = message;
	}
}
