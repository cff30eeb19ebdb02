using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// The game's GUI factory. Every element is seen by one orthographic GUI camera whose view is
/// viewHeight units high and centred on the world origin. Image sizes are the frames of
/// uiFrames (pixels at pixelsPerUnit); the art is one blank placeholder. Texts go through the
/// string table of the device language.
/// </summary>
public static class GUI {
	internal const float pixelsPerUnit = 512f;
	internal const float viewHeight = 2f;

	internal static List<GUIElement> elements = new List<GUIElement>();
	static Camera guiCamera;
	static Hashtable frames;
	static Hashtable strings;
	static Texture2D blank;
	static GUIElement pressed;
	static GUIElement dragged;
	static float lastY, dragDistance;

	/// <summary>
	/// Routes the mouse or touch of each frame to the front-most element under it.
	/// </summary>
	class TouchRouter : MonoBehaviour {
		void Update() {
			RouteTouches();
		}
	}

	public static GUIElement Create(string image, string pressedImage, float x, float y, float depth) {
		GUIElement e = NewElement(image);
		e.SetImages(image, pressedImage);
		e.SetPosition(x, y);
		e.SetDepth(depth);
		return e;
	}

	/// <summary>
	/// A button whose tap flips its state; while toggled it shows toggledImage.
	/// </summary>
	public static GUIElement CreateToggle(string image, string pressedImage, string toggledImage, float x, float y, float depth, string toggledPressedImage = "") {
		GUIElement e = Create(image, pressedImage, x, y, depth);
		e.isToggle = true;
		e.toggledImage = toggledImage;
		e.toggledPressedImage = toggledPressedImage == "" ? toggledImage : toggledPressedImage;
		return e;
	}

	public static GUIElement CreateText(string textOrKey, float x = 0f, float y = 0f, float depth = 0f) {
		GUIElement e = NewElement("Text");
		e.isText = true;
		e.scaleFactor = GUIElement.textUnit;
		e.SetText(textOrKey);
		e.SetPosition(x, y);
		e.SetDepth(depth);
		return e;
	}

	/// <summary>
	/// An invisible element 0.08 units square at scale 1, used as a parent or a size box; it takes no touch.
	/// </summary>
	public static GUIElement CreateContainer(float x = 0f, float y = 0f, float depth = 0f) {
		GUIElement e = NewElement("Container");
		e.size = new Vector2(0.08f, 0.08f);
		e.SetPosition(x, y);
		e.SetDepth(depth);
		return e;
	}

	/// <summary>
	/// A view over region: its children scroll by dragging or SetScrollPosition and show only inside region.
	/// </summary>
	public static GUIElement CreateScrollView(GUIElement region) {
		GUIElement e = NewElement("ScrollView");
		e.scrollRegion = region;
		e.SetParent(region);
		e.SetFixedPosition(0f, 0f);
		return e;
	}

	/// <summary>
	/// A darkening sheet over the whole screen that takes the touches behind it.
	/// </summary>
	public static GameObject CreateDimmer(float depth = 0f) {
		GUIElement e = NewElement("Dimmer");
		e.isDimmer = true;
		e.size = new Vector2(ViewWidth() * 3f, viewHeight * 3f);
		e.SetPosition(0.5f, 0.5f);
		e.SetDepth(depth);
		e.gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "FadeDimmerOut");
		return e.gameObject;
	}

	public static Camera GetGUICamera() {
		if(guiCamera == null) {
			GameObject go = new GameObject("GUICamera");
			go.transform.position = new Vector3(0f, 0f, -1000f);
			guiCamera = go.AddComponent<Camera>();
			guiCamera.orthographic = true;
			guiCamera.orthographicSize = viewHeight / 2f;
			go.AddComponent<TouchRouter>();
		}
		return guiCamera;
	}

	/// <summary>
	/// The string table entry of key (its "text" is the string shown), or null.
	/// </summary>
	public static Hashtable LocalStringData(string key) {
		if(strings == null) {
			string table = "strings_" + CandyCave.GetLanguageCode();
			strings = CandyCave.LoadResourceTable(Resources.Load(table) != null ? table : "strings_en");
		}
		return key == null ? null : (Hashtable)strings[key];
	}

	/// <summary>
	/// Each visible element on screen, front first: its text or image name and its rectangle in
	/// pixels, cut to the screen (x, y of the lower-left corner, from the lower left of the screen).
	/// </summary>
	public static string Describe() {
		StringBuilder lines = new StringBuilder();
		// At the same depth, the element placed last (made or moved under a parent) is in front, as a touch finds it.
		foreach(GUIElement e in elements.Where(e => e != null && e.IsShown()).Reverse().OrderBy(e => e.transform.position.z)) {
			Vector2 min, max;
			e.WorldRect(out min, out max);
			int x = Mathf.RoundToInt(Mathf.Max(0f, ScreenX(min.x))), right = Mathf.RoundToInt(Mathf.Min(Screen.width, ScreenX(max.x)));
			int y = Mathf.RoundToInt(Mathf.Max(0f, ScreenY(min.y))), top = Mathf.RoundToInt(Mathf.Min(Screen.height, ScreenY(max.y)));
			if(x < right && y < top) {
				lines.AppendLine(string.Format("{0}  {1} {2} {3} {4}", e.Label().Replace('\n', ' '), x, y, right - x, top - y));
			}
		}
		return lines.ToString();
	}

	internal static string Localize(string textOrKey) {
		Hashtable entry = LocalStringData(textOrKey);
		return entry != null ? (string)entry["text"] : textOrKey;
	}

	/// <summary>
	/// The size in units of the frame named image in uiFrames (or the item icons' iconFrames).
	/// </summary>
	internal static Vector2 FrameSize(string image) {
		if(frames == null) {
			frames = new Hashtable();
			foreach(string table in new string[] { "uiFrames", "iconFrames" }) {
				if(Resources.Load(table) != null) {
					foreach(DictionaryEntry de in (Hashtable)CandyCave.LoadResourceTable(table)["frames"]) {
						frames[de.Key] = de.Value;
					}
				}
			}
		}
		Hashtable frame = image == null ? null : (Hashtable)frames[image];
		if(frame == null) {
			throw new System.ArgumentException("No GUI frame named " + image);
		}
		Hashtable rect = (Hashtable)frame["frame"];
		return new Vector2(System.Convert.ToSingle(rect["w"]), System.Convert.ToSingle(rect["h"])) / pixelsPerUnit;
	}

	internal static float ViewWidth() {
		return viewHeight * Screen.width / Screen.height;
	}

	static float ScreenX(float x) {
		return (x / ViewWidth() + 0.5f) * Screen.width;
	}

	static float ScreenY(float y) {
		return (y / viewHeight + 0.5f) * Screen.height;
	}

	static GUIElement NewElement(string name) {
		GetGUICamera();
		if(blank == null) {
			blank = (Texture2D)Resources.Load("blank");
		}
		GameObject go = new GameObject(name);
		Material material = new Material(Shader.Find("Unlit/Transparent"));
		material.mainTexture = blank;
		go.AddComponent<MeshRenderer>().material = material;
		return go.AddComponent<GUIElement>();
	}

	static void RouteTouches() {
		Vector3 mouse = Input.mousePosition;
		Vector2 point = new Vector2((mouse.x / Screen.width - 0.5f) * ViewWidth(), (mouse.y / Screen.height - 0.5f) * viewHeight);
		if(Input.GetMouseButtonDown(0)) {
			pressed = FrontMost(point);
			dragged = pressed == null ? null : pressed.ScrollView();
			lastY = point.y;
			dragDistance = 0f;
			if(pressed != null) {
				pressed.TouchDown();
			}
		}
		if(dragged != null && Input.GetMouseButton(0)) {
			dragged.Scroll(point.y - lastY);
			dragDistance += Mathf.Abs(point.y - lastY);
			lastY = point.y;
		}
		if(Input.GetMouseButtonUp(0)) {
			GUIElement released = pressed;
			pressed = dragged = null;
			if(released != null) {
				// A drag that scrolled a view is no tap.
				released.TouchUp(FrontMost(point) == released && dragDistance < 0.05f);
			}
		}
	}

	static GUIElement FrontMost(Vector2 point) {
		elements.RemoveAll(e => e == null);
		GUIElement front = null;
		foreach(GUIElement e in elements) {
			if(e.TakesTouch(point) && (front == null || e.transform.position.z <= front.transform.position.z)) {
				front = e;
			}
		}
		// A label (or a label's shadow) with no handler of its own hands the touch to the button it sits on.
		for(GUIElement e = front; e != null && e.isText && !e.HasHandlers() && e.transform.parent != null; ) {
			e = e.transform.parent.GetComponent<GUIElement>();
			if(e != null && !e.isText && e.image != null && !e.hidden && !e.passthrough) {
				front = e;
			}
		}
		return front;
	}
}
