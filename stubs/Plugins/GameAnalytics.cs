// Stands in for the analytics SDK: each event is sent as it is queued, appended to a file under the save folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public static class GameAnalytics {
	private static string userId;
	private static string build;
	private static List<string> queue = new List<string>();

	public static void SetUserID(string id) {
		userId = id;
	}

	public static void SetBuildVersion(string version) {
		build = version;
	}

	public static void DesignEvent(string eventId, float value = 0f, string area = null) {
		Queue("design", eventId + "\t" + value.ToString(CultureInfo.InvariantCulture) + "\t" + area);
	}

	public static void UserEvent() {
		Queue("user", string.Empty);
	}

	public static void BusinessEvent(string eventId, string currency, int amount) {
		Queue("business", eventId + "\t" + currency + "\t" + amount);
	}

	public static void ProcessQueue() {
		File.AppendAllLines(CandyCave.persistentDataPath + "/analytics.txt", queue);
		queue.Clear();
	}

	private static void Queue(string category, string data) {
		queue.Add(category + "\t" + userId + "\t" + build + "\t" + data);
		ProcessQueue();
	}
}
