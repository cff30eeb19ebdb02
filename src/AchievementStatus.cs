/// <summary>
/// An achievement's state as SocialHelper stores it: 1 once earned.
/// </summary>
public enum AchievementStatus
{
	None = 0,
	Earned = 1
}
