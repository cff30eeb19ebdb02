using UnityEngine;
using System.Linq;

/// <summary>
/// One element of the game's GUI: an image (with a pressed and, for a toggle, a toggled look),
/// a text, an invisible container, a scroll view or a dimmer. x,y of SetPosition and position
/// are screen fractions from the parent's spot (y down); SetFixedPosition and fixedPosition are
/// the parent's local units (y up); depth is local z, smaller in front.
/// </summary>
public class GUIElement : MonoBehaviour {
	public event TouchEventCallback onTouchUpInside;
	public event TouchEventCallback onTouchDownInside;
	public CandyCaveEvent<int> onTutorialTouchUpInside = new CandyCaveEvent<int>();

	// hidden: this element alone is not drawn and takes no touch; passthrough: touches go behind it.
	public bool hidden;
	public bool passthrough;
	public bool isPlayingAudio;
	public string text;
	public Color textColor = Color.white;
	public TextAnchor textAnchor = TextAnchor.MiddleCenter;

	internal string image, pressedImage, toggledImage, toggledPressedImage;
	internal bool isText, isToggle, isDimmer;
	internal Vector2 size;
	internal GUIElement scrollRegion;

	// A text is laid out in its own units, lineHeight a line and charAspect of that a character,
	// under a scaleFactor of textUnit, so a line is 0.1 units high at scale 1.
	internal const float textUnit = 0.01f;
	const float lineHeight = 10f;
	const float charAspect = 0.55f;
	float factor = 1f;
	float largest = 1f;
	bool fixedMode;
	bool toggled;
	bool pressed;
	Tween move, grow;
	float scrollTop, scrollRange;

	class Tween {
		public float time, duration;
		public Vector3 from, to;
		public bool fixedCoords, keepDepth;
		public EasingDelegate easing;
		public OnCompleteDelegate onComplete;

		public bool Step(out Vector3 value) {
			time += Time.deltaTime;
			if(time >= duration) {
				value = to;
				return true;
			}
			value = new Vector3(easing(time, from.x, to.x - from.x, duration),
			                    easing(time, from.y, to.y - from.y, duration),
			                    easing(time, from.z, to.z - from.z, duration));
			return false;
		}
	}

	void Awake() {
		GUI.elements.Add(this);
	}

	void OnDestroy() {
		GUI.elements.Remove(this);
	}

	void Update() {
		Vector3 v;
		Tween t = move;
		if(t != null) {
			bool end = t.Step(out v);
			Place(v, t.fixedCoords);
			if(!t.keepDepth) {
				SetDepth(v.z);
			}
			if(end) {
				move = null;
				Finish(t);
			}
		}
		t = grow;
		if(t != null) {
			bool end = t.Step(out v);
			scale = v.x;
			if(end) {
				grow = null;
				Finish(t);
			}
		}
	}

	void Finish(Tween t) {
		if(t.onComplete != null) {
			t.onComplete(this);
		}
	}

	/// <summary>
	/// The uniform scale; for a text also the largest that FitTextInside may give it.
	/// </summary>
	public float scale {
		get { return transform.localScale.x / Inherited(); }
		set {
			largest = value;
			SetScale(value);
		}
	}

	/// <summary>
	/// A base multiplier under scale.
	/// </summary>
	public float scaleFactor {
		set {
			float s = scale;
			factor = value;
			SetScale(s);
		}
	}

	void SetScale(float s) {
		transform.localScale = new Vector3(s * Inherited(), s * Inherited(), transform.localScale.z);
	}

	// An image's factor sizes its own art only; a text's is its unit, which its children share.
	float Inherited() {
		return isText ? factor : 1f;
	}

	public float fixedWidth {
		get { return LocalSize().x * Inherited(); }
	}

	public float fixedHeight {
		get { return LocalSize().y * Inherited(); }
	}

	Vector2 LocalSize() {
		if(!isText) {
			return size * factor;
		}
		int columns = Columns();
		return new Vector2(columns * charAspect * lineHeight, columns > 0 ? text.Split('\n').Length * lineHeight : 0f);
	}

	public Vector2 position {
		get {
			Vector3 p = transform.localPosition;
			return new Vector2(p.x / GUI.ViewWidth() + 0.5f, 0.5f - p.y / GUI.viewHeight);
		}
	}

	public Vector2 fixedPosition {
		get { return transform.localPosition; }
		set { SetFixedPosition(value.x, value.y); }
	}

	public void SetPosition(float x, float y) {
		fixedMode = false;
		Place(new Vector2(x, y), false);
	}

	public void SetFixedPosition(float x, float y) {
		fixedMode = true;
		Place(new Vector2(x, y), true);
	}

	void Place(Vector2 v, bool fixedCoords) {
		if(!fixedCoords) {
			v = new Vector2((v.x - 0.5f) * GUI.ViewWidth(), (0.5f - v.y) * GUI.viewHeight);
		}
		transform.localPosition = new Vector3(v.x, v.y, transform.localPosition.z);
	}

	/// <summary>
	/// Sets the local z; -99999 keeps the current depth.
	/// </summary>
	public void SetDepth(float depth) {
		if(depth != -99999f) {
			Vector3 p = transform.localPosition;
			transform.localPosition = new Vector3(p.x, p.y, depth);
		}
	}

	/// <summary>
	/// Moves under parent keeping the element's own local position, rotation and scale.
	/// </summary>
	public void SetParent(GUIElement parent) {
		Vector3 p = transform.localPosition;
		Vector3 s = transform.localScale;
		Quaternion r = transform.localRotation;
		transform.parent = parent == null ? null : parent.transform;
		GUI.elements.Remove(this);
		GUI.elements.Add(this);
		transform.localPosition = p;
		transform.localRotation = r;
		transform.localScale = s;
	}

	public void SetImages(string image, string pressedImage) {
		size = GUI.FrameSize(image);
		this.image = image;
		this.pressedImage = pressedImage;
	}

	public void SetToggleState(bool toggled) {
		this.toggled = toggled;
	}

	public bool GetToggleState() {
		return toggled;
	}

	public void SetText(string textOrKey) {
		text = GUI.Localize(textOrKey);
	}

	public void SetColor(Color color, int alpha = 255) {
		color.a = alpha / 255f;
		if(isText) {
			textColor = color;
		} else {
			renderer.material.color = color;
		}
	}

	/// <summary>
	/// Sizes the text, up to the scale last set, so it fits inside box less padding (pixels) on
	/// each side and maxFraction of its height; with wrap it breaks it into the lines that fit largest.
	/// </summary>
	public void FitTextInside(GUIElement box, float padding, float maxFraction = 0.5f, bool wrap = true) {
		Vector3 boxScale = box.transform.lossyScale;
		Vector3 parentScale = transform.parent == null ? Vector3.one : transform.parent.lossyScale;
		if(string.IsNullOrEmpty(text) || parentScale.x == 0f || parentScale.y == 0f) {
			return;
		}
		float width = (box.LocalSize().x - 2f * padding / GUI.pixelsPerUnit) * boxScale.x / parentScale.x;
		float height = box.LocalSize().y * maxFraction * boxScale.y / parentScale.y;
		string[] words = text.Replace('\n', ' ').Split(' ');
		float best = -1f;
		string fitted = text;
		for(int n = 1; n <= (wrap ? words.Length : 1); n++) {
			string wrapped = Wrap(words, n);
			text = wrapped;
			float fit = Mathf.Max(0f, Mathf.Min(largest, Mathf.Min(width / fixedWidth, height / fixedHeight)));
			if(fit > best) {
				best = fit;
				fitted = wrapped;
			}
		}
		text = fitted;
		SetScale(best);
	}

	static string Wrap(string[] words, int lines) {
		int target = (int)Mathf.Ceil(string.Join(" ", words).Length / (float)lines);
		System.Text.StringBuilder result = new System.Text.StringBuilder(words[0]);
		int line = words[0].Length, breaks = 0;
		for(int i = 1; i < words.Length; i++) {
			bool full = line + 1 + words[i].Length > target && breaks < lines - 1;
			result.Append(full ? '\n' : ' ').Append(words[i]);
			line = full ? words[i].Length : line + 1 + words[i].Length;
			breaks += full ? 1 : 0;
		}
		return result.ToString();
	}

	int Columns() {
		return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Max(l => l.Length);
	}

	public void TransitionTo(float duration, Vector2 target, float depth, EasingDelegate easing, OnCompleteDelegate onComplete = null) {
		Vector2 from = fixedMode ? fixedPosition : position;
		float z = transform.localPosition.z;
		move = new Tween();
		move.duration = duration;
		move.easing = easing;
		move.onComplete = onComplete;
		move.fixedCoords = fixedMode;
		move.keepDepth = depth == -99999f;
		move.from = new Vector3(from.x, from.y, z);
		move.to = new Vector3(target.x, target.y, move.keepDepth ? z : depth);
	}

	public void TransitionTo(float duration, Vector2 target, EasingDelegate easing, OnCompleteDelegate onComplete = null) {
		TransitionTo(duration, target, -99999f, easing, onComplete);
	}

	public void ScaleTo(float duration, float targetScale, EasingDelegate easing, OnCompleteDelegate onComplete = null) {
		grow = new Tween();
		grow.duration = duration;
		grow.easing = easing;
		grow.onComplete = onComplete;
		grow.from = new Vector3(scale, 0f, 0f);
		grow.to = new Vector3(targetScale, 0f, 0f);
	}

	/// <summary>
	/// Measures the shown content so SetScrollPosition can run from the top row (0) to the bottom (1).
	/// </summary>
	public void CalculateScrollBounds() {
		float top = float.MinValue, bottom = float.MaxValue;
		foreach(GUIElement e in GetComponentsInChildren<GUIElement>()) {
			if(e != this && !e.hidden) {
				Vector2 min, max;
				e.WorldRect(out min, out max);
				top = Mathf.Max(top, transform.InverseTransformPoint(max).y);
				bottom = Mathf.Min(bottom, transform.InverseTransformPoint(min).y);
			}
		}
		float view = scrollRegion.LocalSize().y;
		scrollTop = top == float.MinValue ? 0f : view / 2f - top;
		scrollRange = top == float.MinValue ? 0f : Mathf.Max(0f, (top - bottom) - view);
		SetScrollPosition(0f);
	}

	public void SetScrollPosition(float fraction) {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, scrollTop + Mathf.Clamp(fraction, 0f, 1f) * scrollRange, p.z);
	}

	public float GetScrollPosition() {
		return scrollRange > 0f ? (transform.localPosition.y - scrollTop) / scrollRange : 0f;
	}

	internal void Scroll(float worldDelta) {
		float parentScale = transform.parent.lossyScale.y;
		Vector3 p = transform.localPosition;
		float y = Mathf.Clamp(p.y + worldDelta / parentScale, scrollTop, scrollTop + scrollRange);
		transform.localPosition = new Vector3(p.x, y, p.z);
	}

	internal GUIElement ScrollView() {
		for(Transform t = transform; t != null; t = t.parent) {
			GUIElement e = t.GetComponent<GUIElement>();
			if(e != null && e.scrollRegion != null) {
				return e;
			}
		}
		return null;
	}

	internal bool HasHandlers() {
		return onTouchUpInside != null || onTouchDownInside != null;
	}

	internal void TouchDown() {
		pressed = true;
		if(onTouchDownInside != null) {
			onTouchDownInside(this);
		}
	}

	internal void TouchUp(bool inside) {
		pressed = false;
		if(!inside) {
			return;
		}
		if(isToggle) {
			toggled = !toggled;
		}
		if(isPlayingAudio) {
			CandyCave.PlayAudio("clickSound");
		}
		if(onTouchUpInside != null) {
			onTouchUpInside(this);
		}
		onTutorialTouchUpInside.Broadcast(0);
	}

	internal string Label() {
		if(isText) {
			return text;
		}
		if(isDimmer) {
			return "dimmer";
		}
		return toggled ? (pressed ? toggledPressedImage : toggledImage) : (pressed ? pressedImage : image);
	}

	internal bool IsShown() {
		return gameObject.activeInHierarchy && !hidden && renderer.enabled && !Clipped()
			&& (image != null || isDimmer || Columns() > 0);
	}

	internal bool TakesTouch(Vector2 point) {
		return gameObject.activeInHierarchy && !hidden && !passthrough && !Clipped()
			&& (image != null || isDimmer || isText || scrollRegion != null) && (scrollRegion ?? this).Contains(point);
	}

	bool Clipped() {
		for(Transform t = transform.parent; t != null; t = t.parent) {
			GUIElement e = t.GetComponent<GUIElement>();
			if(e != null && e.scrollRegion != null && !e.scrollRegion.Contains(transform.position)) {
				return true;
			}
		}
		return false;
	}

	bool Contains(Vector2 point) {
		Vector3 s = transform.lossyScale;
		if(s.x == 0f || s.y == 0f) {
			return false;
		}
		Vector2 min, max;
		LocalRect(out min, out max);
		Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
		return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
	}

	/// <summary>
	/// The world box around the element's area.
	/// </summary>
	internal void WorldRect(out Vector2 min, out Vector2 max) {
		Vector2 lo, hi;
		LocalRect(out lo, out hi);
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		foreach(Vector3 corner in new Vector3[] { lo, hi, new Vector3(lo.x, hi.y), new Vector3(hi.x, lo.y) }) {
			Vector3 p = transform.TransformPoint(corner);
			min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
			max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
		}
	}

	void LocalRect(out Vector2 min, out Vector2 max) {
		Vector2 local = LocalSize();
		float w = local.x, h = local.y;
		min = new Vector2(-w / 2f, -h / 2f);
		if(isText) {
			string anchor = textAnchor.ToString();
			min.x = anchor.EndsWith("Left") ? 0f : anchor.EndsWith("Right") ? -w : min.x;
			min.y = anchor.StartsWith("Lower") ? 0f : min.y;
		}
		max = new Vector2(min.x + w, min.y + h);
	}
}
