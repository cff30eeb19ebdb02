using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorials of Resources/tutorials: each task in turn puts a pointer child under the object the screen
/// tracks for it and shows its prompt beside that object, and ends when the object's onTutorialTouchUpInside is
/// broadcast or the object is destroyed. A task marked "touchPrompt" shows its prompt on the object, and also
/// ends when the prompt is tapped.
/// </summary>
public static class Tutorial
{
	public static CandyCaveEvent<string> onTutorialComplete = new CandyCaveEvent<string>();

	static TutorialData current;
	static int taskIndex;
	static bool started;
	static Dictionary<string, GameObject> tracked = new Dictionary<string, GameObject>();

	// The task on show: its target, its pointer and prompt, the frame it appeared, and a count that tells its
	// listener apart from earlier ones.
	static GameObject shownTarget;
	static GUIElement pointer;
	static GUIElement prompt;
	static bool onTarget;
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
		pointer = GUI.CreateContainer();
		pointer.SetParent(element);
		pointer.SetFixedPosition(0, 0);
		// The prompt is not a child, so the target's rotation and scale leave it upright and readable.
		onTarget = task["touchPrompt"] is bool && (bool)task["touchPrompt"];
		prompt = GUI.CreateText(CurrentKey(), 0.5f, 0.5f, -200);
		prompt.passthrough = !onTarget;
		prompt.onTouchUpInside += (GUIElement sender) => {
			element.onTutorialTouchUpInside.Broadcast();
		};
		shownTarget = target;
		PlacePrompt();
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
		if (prompt != null) {
			Object.Destroy(prompt.gameObject);
		}
		pointer = null;
		prompt = null;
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
	/// Puts the prompt beside its target, toward the middle of the screen: left or right of a target at a side
	/// edge, else above or below it; a hidden target counts as the middle. The prompt stays on the screen.
	/// </summary>
	static void PlacePrompt()
	{
		GUIElement element = shownTarget.GetComponent<GUIElement>();
		Vector2 min = Vector2.zero, max = Vector2.zero, tmin, tmax;
		if (!element.hidden) {
			element.WorldRect(out min, out max);
		}
		prompt.transform.position = new Vector3((min.x + max.x) / 2f, (min.y + max.y) / 2f, -200);
		prompt.WorldRect(out tmin, out tmax);
		Vector2 half = (tmax - tmin) / 2f + new Vector2(0.02f, 0.02f);
		Vector3 at = prompt.transform.position;
		float width = GUI.ViewWidth();
		if (!onTarget) {
			if (Mathf.Abs(at.x) > width * 0.35f) {
				at.x = at.x > 0 ? min.x - half.x : max.x + half.x;
			} else {
				at.y = at.y > 0 ? min.y - half.y : max.y + half.y;
			}
		}
		at.x = Mathf.Clamp(at.x, half.x - width / 2f, width / 2f - half.x);
		at.y = Mathf.Clamp(at.y, half.y - GUI.viewHeight / 2f, GUI.viewHeight / 2f - half.y);
		prompt.transform.position = at;
	}

	/// <summary>
	/// Keeps the prompt beside its moving target, and ends the task on show when its object is destroyed; it
	/// lives in the scene, so a scene change ends nothing.
	/// </summary>
	class TaskWatcher : MonoBehaviour
	{
		void Update()
		{
			if (!ReferenceEquals(shownTarget, null) && shownTarget == null) {
				EndTask();
			} else if (shownTarget != null && prompt != null) {
				PlacePrompt();
			}
		}
	}
}
