/// <summary>
/// How far a player is through the tutorials. Each level runs the tutorial of the same name, lower case; End runs none.
/// </summary>
public enum TutorialLevel
{
	Avatar,
	End
}
