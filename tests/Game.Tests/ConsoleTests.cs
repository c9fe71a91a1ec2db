/*
 * Starts a game as Alice through Play, presses `?` to switch the cheats on, drives the in-game
 * console and cheat keys by script, then checks the dumped widgets, the log text and the profile
 * the game wrote. Console wraps each command in its own open, type and submit, so the console is
 * reopened for every command.
 */
using System;
using System.IO;
using Xunit;

// The in-game console and the keyboard cheats, in the editor where `?` switches them on.
public class ConsoleTests
{
	// Opens the console with the cheat key, types the command and submits it.
	static string Console(params string[] commands) => string.Concat(Array.ConvertAll(commands, c => "key c\nwait 1\ntype " + c + "\nsubmit\nwait 1\n"));

	static string Run(Play play, string script, bool editor = true) => play.Run(string.Format(Play.NewGame, "Alice") + "key ?\n" + script, editor);

	[Fact]
	public void TheConsoleOpensWithCRunsACommandAndHides()
	{
		var play = new Play();
		string output = Run(play, "key c\nwait 1\ndump InGameConsole\n" + "type givecoins 50\nsubmit\nwait 1\ndump InGameConsole\n"
			+ Console("setvar door 7", "giveitem obj_note", "save", "start_ce") + "dump MainScene");
		Assert.Contains("InGameConsole\n  EntryLabel label=\"|\"", output);
		// Splitting on EntryLabel yields two parts only when it occurs once: the first dump shows
		// the open console with an empty entry, and the dump after submit finds it closed.
		Assert.Equal(2, output.Split("EntryLabel").Length);
		Assert.Contains("episode_12/scene_vault_interior_night", output);
		var profile = play.Profile("Alice");
		Assert.Equal(50, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal(7, profile.GetProperty("vars").GetProperty("door").GetInt32());
		Assert.Equal(3, profile.GetProperty("items").GetProperty("obj_note").GetInt32());
	}

	[Fact]
	public void SaveasWritesAProfileThatLoadSwitchesTo()
	{
		var play = new Play();
		// The 5 coins given after saveas stay with Alice; loading bob returns to the 30 saved
		// under that name, and bob becomes the current user.
		string output = Run(play, Console("givecoins 30", "saveas bob", "givecoins 5", "load bob") + "wait 6\ndump coinsText");
		Assert.Contains("coinsText label=\"30\"", output);
		Assert.Equal("bob", File.ReadAllText(Path.Combine(play.Save, "CurrentUser.txt")));
	}

	[Fact]
	public void DeletesaveRemovesTheSaveAndQuits()
	{
		var play = new Play();
		string output = Run(play, Console("deletesave") + "dump MainScene");
		Assert.Contains("Save File Deleted.", output);
		Assert.False(File.Exists(Path.Combine(play.Save, "Alice.sav")));
		Assert.DoesNotContain("MainScene", output);
	}

	[Fact]
	public void AnUnknownCommandOrAMissingNumberChangesNothing()
	{
		var play = new Play();
		string output = Run(play, Console("xyzzy", "givecoins", "save") + "dump InGameConsole");
		Assert.DoesNotContain("EntryLabel", output);
		Assert.Equal(0, play.Profile("Alice").GetProperty("NCurrency").GetInt32());
	}

	[Fact]
	public void AMissingValueThrowsAndLeavesTheCommandInTheOpenConsole()
	{
		var play = new Play();
		string output = Run(play, Console("setvar door") + "key s\ndump InGameConsole");
		Assert.Contains("ArgumentOutOfRangeException", output);
		// The throw leaves the console open with its text, so the later `key s` is typed into the
		// entry, giving `setvar doors|`, and never reaches a cheat that would force a save.
		Assert.Contains("EntryLabel label=\"setvar doors|\"", output);
		Assert.DoesNotContain("forcing Save", output);
	}

	[Fact]
	public void CheatKeysAndFastTimeWorkUntilQuestionMarkSwitchesThemOff()
	{
		var play = new Play();
		string output = Run(play, "key dis\n" + Console("start_ce") + "hold W 1.5\nkey ?\nkey d");
		Assert.Contains("Debug Mode Activated!", output);
		Assert.Contains("Hardcore Mode Activated!", output);
		Assert.Contains("forcing Save to server!!", output);
		// The vault's activator follows its empty <music/> element and still fires.
		Assert.Contains("vault clock 30s", output);
		// The second `?` switches the cheats off again, so the final `d` prints no deactivation
		// message.
		Assert.DoesNotContain("Debug Mode Deactivated!", output);
	}

	[Fact]
	public void OutsideTheEditorTheCheatsStayOff()
	{
		// With editor false, the `?` that Run sends does nothing, so these keys open no console
		// and print no cheat messages.
		string output = Run(new Play(), "key dsc\nwait 1\ndump InGameConsole\ndump MainScene", editor: false);
		Assert.Contains("MainScene\n  episode_0/scene_tutorial", output);
		Assert.DoesNotContain("Debug Mode", output);
		Assert.DoesNotContain("forcing Save", output);
		Assert.DoesNotContain("EntryLabel", output);
	}
}
