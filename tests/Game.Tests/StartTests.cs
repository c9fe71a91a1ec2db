using System.IO;
using Xunit;

// The start: a new game from the title screen reaches the first scene and saves the new profile.
public class StartTests
{
	[Fact]
	public void NewGameReachesTheTutorialScene()
	{
		var play = new Play();
		string output = play.Run(string.Format(Play.NewGame, "Alice") + "dump MainScene");
		Assert.Contains("episode_0/scene_tutorial", output);
		Assert.Contains("obj_key", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal("episode_0/scene_tutorial", play.Profile("Alice").GetProperty("lastScene").GetString());
		Assert.Equal("Alice", File.ReadAllText(Path.Combine(play.Save, "CurrentUser.txt")));
	}
}
