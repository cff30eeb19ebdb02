/// <summary>
/// Called once when a TransitionTo or ScaleTo of a GUIElement ends; self is that element.
/// </summary>
public delegate void OnCompleteDelegate(GUIElement self);
