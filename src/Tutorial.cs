using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorials of Resources/tutorials: each task in turn shows its prompt as a child of the object the
/// screen tracks for it, and ends when that object's onTutorialTouchUpInside is broadcast or the object is
/// destroyed. A task marked "touchPrompt" also ends when its prompt is tapped.
/// </summary>
public static class Tutorial
{
	public static CandyCaveEvent<string> onTutorialComplete = new CandyCaveEvent<string>();

	static TutorialData current;
	static int taskIndex;
	static bool started;
	static Dictionary<string, GameObject> tracked = new Dictionary<string, GameObject>();

	// The task on show: its target, its prompt, the frame it appeared, and a count that tells its listener
	// apart from earlier ones.
	static GameObject shownTarget;
	static GUIElement pointer;
	static int shownFrame;
	static int shown;
	static TaskWatcher watcher;

	public static void SetProgress(TutorialLevel level)
	{
		CompleteCurrentTutorial();
		foreach (Hashtable data in CandyCave.LoadResourceList("tutorials")) {
			if (((string)data["name"]).Equals(level.ToString().ToLower())) {
				current = new TutorialData(data);
			}
		}
	}

	public static TutorialData GetCurrentTutorial()
	{
		return current;
	}

	public static void TrackObject(string taskKey, GameObject target)
	{
		tracked[taskKey] = target;
		if (started && pointer == null && taskKey == CurrentKey()) {
			ShowNextTask();
		}
	}

	/// <summary>
	/// Shows the prompt of the first unfinished task, once its object is tracked.
	/// </summary>
	public static void ShowNextTask()
	{
		started = true;
		GameObject target;
		if (CurrentKey() == null || !tracked.TryGetValue(CurrentKey(), out target) || target == null
			|| (pointer != null && shownTarget == target)) {
			return;
		}
		Hide();
		Hashtable task = current.tasks[taskIndex];
		GUIElement element = target.GetComponent<GUIElement>();
		pointer = GUI.CreateText(CurrentKey(), 0, 0, -5);
		pointer.SetParent(element);
		pointer.SetFixedPosition(0, 0);
		pointer.passthrough = !(task["touchPrompt"] is bool && (bool)task["touchPrompt"]);
		pointer.onTouchUpInside += (GUIElement sender) => {
			element.onTutorialTouchUpInside.Broadcast();
		};
		shownTarget = target;
		shownFrame = Time.frameCount;
		int taskShown = shown;
		// A touch that ended the last task on this object in this frame does not end this one too.
		element.onTutorialTouchUpInside.AddListener((int value) => {
			if (taskShown == shown && Time.frameCount > shownFrame) {
				EndTask();
			}
		});
		if (watcher == null) {
			watcher = new GameObject("Tutorial").AddComponent<TaskWatcher>();
		}
	}

	public static void CompleteCurrentTutorial()
	{
		Hide();
		current = null;
		taskIndex = 0;
		started = false;
		tracked.Clear();
	}

	static string CurrentKey()
	{
		if (current == null || taskIndex >= current.tasks.Count) {
			return null;
		}
		return (string)current.tasks[taskIndex]["key"];
	}

	static void Hide()
	{
		shown++;
		if (pointer != null) {
			pointer.transform.parent = null;
			Object.Destroy(pointer.gameObject);
		}
		pointer = null;
		shownTarget = null;
	}

	static void EndTask()
	{
		Hide();
		taskIndex++;
		if (taskIndex < current.tasks.Count) {
			ShowNextTask();
		} else {
			onTutorialComplete.Broadcast(current.name);
		}
	}

	/// <summary>
	/// Ends the task on show when its object is destroyed; it lives in the scene, so a scene change ends nothing.
	/// </summary>
	class TaskWatcher : MonoBehaviour
	{
		void Update()
		{
			if (!ReferenceEquals(shownTarget, null) && shownTarget == null) {
				EndTask();
			}
		}
	}
}
