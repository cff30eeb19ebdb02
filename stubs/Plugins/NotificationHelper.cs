// Stands in for the device's local notifications: it keeps what is scheduled and shows nothing.
using System.Collections.Generic;

public static class NotificationHelper {
	public class Notification {
		public double fireTime;
		public string intentData;
	}

	public static Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();

	public static void SetActive(bool isActive) {
	}

	public static void RegisterForNotifications() {
	}

	//No notification opened the game here
	public static string GetIntentData(string key) {
		return null;
	}

	//Clears the alerts whose time has passed
	public static void ClearNotifications() {
		double now = CandyCaveNet.GetTime();
		foreach (int id in new List<int>(scheduled.Keys)) {
			if (scheduled[id].fireTime <= now) {
				scheduled.Remove(id);
			}
		}
	}

	//fireTime in CandyCaveNet.GetTime() seconds
	public static void Schedule(int id, double fireTime, string intentData) {
		Notification notification = new Notification();
		notification.fireTime = fireTime;
		notification.intentData = intentData;
		scheduled[id] = notification;
	}

	public static void Cancel(int id) {
		scheduled.Remove(id);
	}
}
