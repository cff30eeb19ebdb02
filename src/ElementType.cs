/// <summary>
/// The element a shot carries to its enemy; sent as an int in the "attack" message.
/// </summary>
public enum ElementType
{
	None
}
