using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Xunit;

/// <summary>Runs the Player as a user does: a fresh program, a save folder and a script of commands.</summary>
public sealed class Play
{
	public readonly string Save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	public string Output = "";

	public Play() { Directory.CreateDirectory(Save); }

	/// <summary>The title screen's New Game with this name, then a few seconds in the first scene.</summary>
	public const string NewGame = "wait 6\nclick NewGame\nwait 1\nclick inputLabel\ntype {0}\nclick OK\nwait 5\n";

	public string Run(string script, bool editor = false, string level = null)
	{
		string file = Path.Combine(Save, "script.txt");
		File.WriteAllText(file, script + "\nquit\n");
		string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		var info = new ProcessStartInfo("dotnet", $"\"{player}\" {(editor ? "--editor " : "")}{(level != null ? "--level " + level + " " : "")}--save \"{Save}\" \"{file}\"")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = Root(),
		};
		using Process p = Process.Start(info);
		var err = p.StandardError.ReadToEndAsync();
		Output = p.StandardOutput.ReadToEnd();
		Assert.True(p.WaitForExit(120000), "the player did not end");
		Output += err.Result;
		return Output;
	}

	static string Root([CallerFilePath] string source = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));

	public JsonElement Profile(string name) => JsonDocument.Parse(File.ReadAllText(Path.Combine(Save, name + ".sav"))).RootElement;
}
