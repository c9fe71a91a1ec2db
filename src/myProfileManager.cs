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
		// The scene in play belongs to the profile being replaced: it is saved to that profile and
		// put away, so that nothing of it runs on or reaches the next one.
		if (Game.current != null && Game.current.currentScene != null)
		{
			Game.current.cleanupScene();
			currentProfile.SaveProfile();
		}
		currentProfile = new myProfile();
	}
}
