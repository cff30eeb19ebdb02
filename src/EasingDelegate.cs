/// <summary>
/// An easing curve in the usual form: time t, begin value b, change c, duration d.
/// </summary>
public delegate float EasingDelegate(float t, float b, float c, float d);
