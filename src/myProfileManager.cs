/// <summary>
/// Holds the profile in play and the name its save file is kept under.
/// </summary>
public class myProfileManager
{
	public static myProfile currentProfile;
	public static string ProfileName = string.Empty;

	/// <summary>
	/// Puts a blank, unloaded profile in place; callers load it straight after.
	/// </summary>
	public static void ResetProfile()
	{
		currentProfile = new myProfile();
	}
}
