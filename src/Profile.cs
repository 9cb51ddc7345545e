/*
 * The player's profile: whether the cheats of a test build are on (every level tappable); never in
 * this build.
 */
public static class Profile
{
	public static bool IsEnableCheat
	{
		get { return false; }
	}
}
