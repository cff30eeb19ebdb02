/// <summary>
/// Easing curves for GUIElement tweens: time t of duration d takes a value from b to b + c.
/// </summary>
public static class Easing {

	public static class Linear {
		public static float easeInOut(float t, float b, float c, float d) {
			return c * t / d + b;
		}
	}

	public static class Quintic {
		public static float easeIn(float t, float b, float c, float d) {
			t /= d;
			return c * t * t * t * t * t + b;
		}

		public static float easeOut(float t, float b, float c, float d) {
			t = t / d - 1f;
			return c * (t * t * t * t * t + 1f) + b;
		}

		public static float easeInOut(float t, float b, float c, float d) {
			t /= d / 2f;
			if(t < 1f) {
				return c / 2f * t * t * t * t * t + b;
			}
			t -= 2f;
			return c / 2f * (t * t * t * t * t + 2f) + b;
		}
	}
}
