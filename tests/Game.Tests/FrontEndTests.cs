/*
 * Runs the game from its first frame through scripted clicks and waits on the title screen and its
 * windows, then reads back dumped widget text and the files in the save folder. Saves fills that
 * folder before a run, so a test can start with a chosen current user and set of saves. Enter then
 * waits out the splash and continues into the saved game.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Start-up, title screen, profiles, settings, credits, and error screens.</summary>
public class FrontEndTests
{
	/// <summary>
	/// Six seconds covers the splash, which hands over to the title by then; the last wait lets the
	/// continued scene load.
	/// </summary>
	const string Enter = "wait 6\nclick Continue\nwait 3\n";

	/// <summary>A save folder whose last user is current, with a save (last scene: scene) for each of saved.</summary>
	static Play Saves(string current, string scene, params string[] saved)
	{
		var play = new Play();
		// CurrentUser.txt names the profile the title greets, and that profile need not have a
		// save: the Ghost test relies on this.
		File.WriteAllText(Path.Combine(play.Save, "CurrentUser.txt"), current);
		foreach (string name in saved) File.WriteAllText(Path.Combine(play.Save, name + ".sav"), "{\"lastScene\":\"episode_0/" + scene + "\"}");
		return play;
	}

	[Fact]
	public void BootReadsTheSettingsAudioAndProfile()
	{
		// The bare dump names no widget, so the checks below search the whole printed tree,
		// including the open settings window.
		string output = Saves("Alice", "scene_tutorial", "Alice").Run("wait 6\nclick Options\nwait 1\ndump");
		Assert.Contains("VersionLabel label=\"v1.0\"", output);
		Assert.Contains("Music Sources playing=mus_main_menu", output);
		Assert.Contains("Welcome back, Alice", output);
		Assert.DoesNotContain("Error", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SplashHoldsThenHandsOverToTheTitle()
	{
		string output = new Play().Run("wait 1\ndump Music Sources\ndump splash\nwait 5\ndump Music Sources");
		// A second in, Music Sources is followed straight by the splash with no playing=
		// attribute, so nothing plays yet; by six seconds the menu music has started.
		Assert.Matches(@"Music Sources\s+splash\s+Splash Texture texture=splashscreen", output);
		Assert.Contains("Music Sources playing=mus_main_menu", output);
	}

	[Fact]
	public void SplashScreenScriptGoesOnToTheGame()
	{
		// Started from the SplashScreens level, the run reaches the saved hall scene without any
		// click.
		Assert.Contains("episode_0/scene_hall", Saves("Alice", "scene_hall", "Alice").Run("wait 2\ndump MainScene", level: "SplashScreens"));
	}

	[Fact]
	public void TitleWithNoSaveDisablesContinueAndQuits()
	{
		string output = new Play().Run("wait 6\ndump TitleScreen\nclick Quit\ndump TitleScreen");
		Assert.Contains("Continue disabled", output);
		Assert.DoesNotContain("SwitchProfile", output);
		// Only the first dump prints a TitleScreen line; after Quit the second dump finds nothing.
		Assert.Single(Regex.Matches(output, "^TitleScreen", RegexOptions.Multiline));
	}

	[Fact]
	public void NewProfileRejectsEmptyAndTakenNames()
	{
		var play = Saves("", "scene_tutorial", "Alice");
		// Cancelled and opened again, the window shows an empty name and no error.
		string output = play.Run("wait 6\nclick NewGame\nwait 1\nclick OK\ndump errorLabel\nclick inputLabel\ntype Alice\nclick OK\nwait 2\ndump errorLabel\n"
			+ "click Cancel\nwait 1\nclick NewGame\nwait 1\ndump errorLabel\nclick OK\nwait 2\ndump errorLabel\ndump MainScene");
		Assert.Equal(new[] { "Please enter a name.", "That name is already taken.", "", "Please enter a name." },
			Regex.Matches(output, "errorLabel label=\"([^\"]*)\"").Select(m => m.Groups[1].Value));
		Assert.DoesNotContain("MainScene", output);
		// The refused names created no profile, so the seeded Alice.sav is still the only save.
		Assert.Single(Directory.GetFiles(play.Save, "*.sav"));
	}

	[Fact]
	public void SwitchProfilePicksAnotherSave()
	{
		var play = Saves("Bob", "scene_tutorial", "Bob", "Alice");
		int row = Directory.GetFiles(play.Save, "*.sav").ToList().FindIndex(f => f.EndsWith("Alice.sav"));
		// The click position comes from Alice's index in the folder listing: row 0 clicks x 640
		// and row 1 clicks x 840, both at y 400.
		string output = play.Run($"wait 6\nclick SwitchProfile\nwait 1\nclickat {640 + 200 * row} 400\nclick Close\nwait 1\ndump profileLabel");
		Assert.Contains("Welcome back, Alice", output);
		Assert.Equal("Alice", File.ReadAllText(Path.Combine(play.Save, "CurrentUser.txt")));
	}

	[Fact]
	public void ContinueReachesTheLastScene()
	{
		Assert.Contains("episode_0/scene_hall", Saves("Alice", "scene_hall", "Alice").Run(Enter + "dump MainScene"));
	}

	[Fact]
	public void MissingSaveStartsTheTutorial()
	{
		var play = Saves("Ghost", "scene_hall", "Alice");
		string output = play.Run(Enter + "dump MainScene");
		Assert.Contains("episode_0/scene_tutorial", output);
		// CurrentUser names Ghost, who has no save, so Continue ignores Alice's hall, starts the
		// tutorial and writes a Ghost profile with that scene.
		Assert.Equal("episode_0/scene_tutorial", play.Profile("Ghost").GetProperty("lastScene").GetString());
	}

	[Fact]
	public void SettingsChangeVolumesAndFullscreen()
	{
		var play = new Play();
		string output = play.Run("wait 6\nclick Options\nwait 1\nclick MusicSlider\nclick FullscreenCheckbox\nclick Close\nwait 1\nclick Options\nwait 1\ndump Settings\nclick Close\nwait 1\n"
			+ "click NewGame\nwait 1\nclick inputLabel\ntype Eve\nclick OK\nwait 5");
		// One click on the slider gives 0.5, which survives closing and reopening Options and is
		// copied into the profile made afterwards.
		Assert.Contains("MusicSlider value=0.5", output);
		Assert.Contains("FullscreenCheckbox checked=True", output);
		Assert.Equal(0.5, play.Profile("Eve").GetProperty("volumeMusic").GetDouble(), 3);
	}

	[Fact]
	public void OptionsBarOpensSettingsMainMenuAndQuits()
	{
		string output = Saves("Alice", "scene_tutorial", "Alice").Run(Enter + "click optionsToggle\nclick settings\nwait 1\ndump VersionLabel\nclick Close\nwait 1\n"
			+ "click optionsToggle\nclick mainmenu\nwait 1\ndump profileLabel\nclick Continue\nwait 3\nclick optionsToggle\nclick quit\ndump MainScene");
		Assert.Contains("VersionLabel label=\"v1.0\"", output);
		Assert.Contains("Welcome back, Alice", output);
		// quit from the options bar ends the game, so the last dump prints no MainScene.
		Assert.DoesNotContain("MainScene", output);
	}

	[Fact]
	public void MainMenuAnotherProfileThenContinuePlaysThatProfile()
	{
		var play = Saves("Carol", "scene_hall", "Carol");
		File.WriteAllText(Path.Combine(play.Save, "Alice.sav"), "{\"lastScene\":\"episode_0/scene_tutorial\"}");
		int row = Directory.GetFiles(play.Save, "*.sav").ToList().FindIndex(f => f.EndsWith("Alice.sav"));
		// On the title, a click where the hall's bell was; then Alice, Continue, and in her scene the console, which holds
		// the clicks (the painting's line would show).
		string output = play.Run(Enter + "click optionsToggle\nclick mainmenu\nwait 1\nclickat 150 150\n"
			+ $"click SwitchProfile\nwait 1\nclickat {640 + 200 * row} 400\nclick Close\nwait 1\nclick Continue\nwait 3\ndump MainScene\n"
			+ "key ?\nkey c\nwait 1\ndump InGameConsole\nclick painting\nwait 1\ndump thought", editor: true);
		Assert.Contains("MainScene\n  episode_0/scene_tutorial", output);
		Assert.DoesNotContain("fired MouseDown", output);
		Assert.Contains("InGameConsole\n  EntryLabel", output);
		Assert.DoesNotContain("Grandpa painted this.", output);
		// Alice's sceneStates has no entry for Carol's hall, so nothing from Carol's scene was
		// saved into Alice's profile.
		Assert.False(play.Profile("Alice").GetProperty("sceneStates").TryGetProperty("episode_0/scene_hall", out _));
	}

	[Fact]
	public void CreditsShowLocalisedAndGoBack()
	{
		string output = new Play().Run("wait 6\nclick Options\nwait 1\nclick Credits\nwait 1\ndump creditsLabel\nclick continueButton\nwait 2\ndump Credits Root\ndump TitleScreen");
		Assert.Contains(@"label=""[ffcc66]Made by[-]\nThe Team\n[ffcc66]Thanks for playing![-]""", output);
		// continueButton removes the credits, so the later dump finds no Credits Root, while the
		// title dumps again.
		Assert.DoesNotContain("Credits Root", output);
		Assert.Contains("TitleScreen", output);
	}

	[Fact]
	public void TheCreditsTransitionFadesIntoTheCreditsOnce()
	{
		string output = new Play().Run(string.Format(Play.NewGame, "Alice") + "click to_hall\nwait 3\nclick stage_door\nwait 2\ndump creditsLabel\nclick continueButton\nwait 3\ndump TitleScreen");
		Assert.Contains("creditsLabel label=\"[ffcc66]Made by[-]", output);
		Assert.Contains("TitleScreen", output);
	}

	[Fact]
	public void ErrorScreenShowsTheMessage()
	{
		// The script sends ShowError to the Game Manager object, and the error screen shows its
		// fixed message.
		string output = Saves("Alice", "scene_tutorial", "Alice").Run(Enter + "sendmessage \"Game Manager\" ShowError\ndump error_screen");
		Assert.Contains("messageLabel label=\"Something went wrong. Please restart the game.\"", output);
	}
}
