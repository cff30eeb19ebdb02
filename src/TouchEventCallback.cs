/// <summary>
/// Handler of a touch on a GUIElement; sender is the element touched.
/// </summary>
public delegate void TouchEventCallback(GUIElement sender);
