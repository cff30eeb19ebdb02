using System.Collections;

/// <summary>
/// One frame of a sprite sheet; ItemTests only counts the names it is stored under.
/// </summary>
public class SpriteData
{
	public SpriteData(string name, Hashtable frame, bool isIcon)
	{
	}
}
