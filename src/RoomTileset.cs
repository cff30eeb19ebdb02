/// <summary>
/// A level's look. CandyCave.GetLevelTheme cycles through the three themes every five levels.
/// </summary>
public enum RoomTileset
{
	None,
	Cave,
	Crystal,
	Lava
}
