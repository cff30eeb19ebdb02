using System.Collections;

/// <summary>
/// One frame of a sprite sheet: its name, its frame table and whether it is an item icon.
/// </summary>
public class SpriteData
{
	public string name;
	public Hashtable frame;
	public bool isIcon;

	public SpriteData(string name, Hashtable frame, bool isIcon)
	{
		this.name = name;
		this.frame = frame;
		this.isIcon = isIcon;
	}
}
