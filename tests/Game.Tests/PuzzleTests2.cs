using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// The mini-puzzles of the puzzle gallery (episode_0/scene_puzzles2, one close-up each) and the prefab-hosted
// contraptions (episode_0/scene_puzzles3), with the skip bar and puzzle status.
public class PuzzleTests2
{
	const string Gallery = "click to_puzzles\nwait 3\nclick to_puzzles2\nwait 3\n";
	const string Workshop = Gallery + "click to_puzzles3\nwait 3\n";
	// Once a contraption is solved, the nav arrow still takes the player back to the gallery.
	const string Leave = "click to_puzzles2\nwait 3\ndump MainScene";

	static string Run(Play play, string script, bool editor = false)
	{
		string output = play.Run(string.Format(Play.NewGame, "Alice") + script, editor);
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	static string Open(string puzzle, string moves) => Run(new Play(), Gallery + "click open_" + puzzle + "\nframes 3\n" + moves);

	static int Count(string output, string line) => output.Split('\n').Count(l => l.Trim() == line);

	static string[] Parts(string output, string name) => Regex.Split(output, "\n" + Regex.Escape(name) + "(?=[ \n])");

	// What each "dump NAME" showed: the rest of NAME's line and the indented lines below it.
	static string[] Dumps(string output, string name) =>
		Parts(output, name).Skip(1).Select(p => string.Join("\n", p.Split('\n').TakeWhile((l, i) => i == 0 || l.StartsWith(" ")))).ToArray();

	static string Clicks(params string[] names) => string.Concat(names.Select(n => "click " + n + "\nwait 0.7\n"));

	static string Repeat(string moves, int n) => string.Concat(Enumerable.Repeat(moves, n));

	static int Status(Play play, string puzzle) => play.Profile("Alice").GetProperty("puzzles").GetProperty(puzzle).GetInt32();

	[Fact]
	public void ClickToRotateTurnsTheDrumsUntilAllStandRightThenStops()
	{
		// Each drum starts a half turn off its upright rotation: the rotor about its vertical axis, the wheel about its depth axis.
		string output = Run(new Play(), Gallery + "click open_rotate\nframes 3\nclick turn_rotor\nwait 1\ndump rotate\n" + Repeat("click turn_wheel\nwait 1\n", 2));
		Assert.DoesNotContain("rotor set", Parts(output, "rotate")[0]);
		Assert.Equal(1, Count(output, "rotor set"));
	}

	[Fact]
	public void GemsSwapOnlyAlongLinksAndTheCompletedPuzzleRunsItsGlobalScriptAndActivator()
	{
		// slot_a and slot_c are not linked (the click re-selects); b-c then a-b put every gem in its group's slot.
		var play = new Play();
		string output = Run(play, Gallery + "click open_jewels\nframes 3\nclick closeButton\nwait 1\nclick open_gems\nframes 3\n"
			+ "click slot_a\nclick slot_c\nclick slot_b\nframes 2\ndump ruby\nclick slot_a\nclick slot_b\nframes 2\ndump ruby\nclick closeButton\nwait 1\nclick to_puzzles\nwait 3");
		string[] ruby = Dumps(output, "ruby");
		Assert.Contains("gem_red @640,400", ruby[0]);
		Assert.DoesNotContain("gems in place", Parts(output, "ruby")[0]);
		Assert.Contains("gem_red @490,400", ruby[1]);
		Assert.Equal(1, Count(output, "gems in place"));
		Assert.True(output.IndexOf("a puzzle is solved") < output.IndexOf("gem puzzle completed"));
		Assert.Equal(1, Count(output, "gem puzzle completed"));
		Assert.Equal(3, Status(play, "pz_gems"));
		Assert.Equal(2, Status(play, "pz_jewels"));
		Assert.Equal(1, Status(play, "pz_valves"));
	}

	[Fact]
	public void JewelleryLocksTurnWithTheirLinkedLockAndStayOnceOpen()
	{
		// turn_c turns lock_c and its linked lock_a; four turns go round. a then b: a=1, b=2, c=1 opens the box.
		string output = Open("jewels", "click turn_c\nframes 2\ndump lock_a\n" + Repeat("click turn_c\n", 3) + "click turn_a\nclick turn_b\nframes 2\nclick turn_a\nclick shuffle\ndump jewels");
		Assert.Contains("sprite=jb_1", Dumps(output, "lock_a")[0]);
		Assert.Equal(1, Count(output, "jewellery box open"));
		string box = Dumps(output, "jewels")[0];
		foreach (string lockState in new[] { "lock_a\n    UISprite sprite=jb_1", "lock_b\n    UISprite sprite=jb_2", "lock_c\n    UISprite sprite=jb_1" })
			Assert.Contains(lockState, box);
	}

	[Fact]
	public void RandomizingTheLocksNeverOpensTheBox()
	{
		string output = Open("jewels", "click shuffle\nframes 2\ndump jewels");
		Assert.DoesNotContain("jewellery box open", output);
		Assert.NotEqual(3, Dumps(output, "jewels")[0].Split("sprite=jb_0").Length - 1);
	}

	[Fact]
	public void ValvesSumToTheWinningPressureWithOverAndUnderScriptsOnTheWay()
	{
		// Valve values per state: v1 0/1/2, v2 0/2/4, v3 0/3/6; the goal is 5. v3 keeps its state when the scene is left, and on the
		// return the puzzle tells its pressure again. Once won, nothing more runs.
		string output = Open("valves", Clicks("v3_open", "v3_open", "v3_close")
			+ "click closeButton\nwait 1\nclick to_puzzles3\nwait 3\nclick to_puzzles2\nwait 3\nclick open_valves\nframes 3\n" + Clicks("v1_open", "v1_open", "v2_open"));
		string[] said = output.Split('\n').Where(l => l.StartsWith("pressure")).ToArray();
		Assert.Equal(new[] { "pressure too low", "pressure too high", "pressure too low", "pressure too low", "pressure too low", "pressure right" }, said);
	}

	[Fact]
	public void TheTrailWinsOnlyWithExactlyTheRequiredLinks()
	{
		// p1-p4 is allowed but not required; clicking a point not linked to the pen's point starts over there, and so does going back along a drawn link.
		string output = Open("trail", Clicks("p1", "p4", "p3") + "dump pen\n" + Clicks("p1", "p2", "p1", "p2", "p3", "p4"));
		Assert.DoesNotContain("trail drawn", Parts(output, "pen")[0]);
		Assert.Equal(1, Count(output, "trail drawn"));
	}

	[Fact]
	public void QuadButtonsStaySelectedUntilTheResetButtonAndKeepTheirValue()
	{
		var play = new Play();
		Run(play, Gallery + "click open_quads\nframes 3\nclick q1\nclick q3\nclick q_reset\nclick q2\nclick closeButton\nwait 1\nclick to_puzzles\nwait 3");
		JsonElement quads = play.Profile("Alice").GetProperty("sceneStates").GetProperty("episode_0/scene_puzzles2").GetProperty("childData").GetProperty("quads").GetProperty("childData");
		Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { "q1", "q2", "q3", "q4" }.Select(q => quads.GetProperty(q).GetProperty("rawData").GetProperty("value").GetInt32()));
	}

	[Fact]
	public void TheSkipBarSkipsThePuzzleItWasShownFor()
	{
		// In the editor "?" turns the cheats on and "r" skips the puzzle whose skip bar shows; its script solves the gems.
		// Closed unsolved, the close-up takes its bar away; opened again, the bar starts empty.
		string output = Run(new Play(), Gallery + "key ?\nclick open_gems\nwait 9\nclick closeButton\nwait 1\ndump skip_bar\nkey r\nframes 3\n"
			+ "click open_gems\nframes 3\ndump skip_bar\nkey r\nframes 3\nkey r\nframes 3", editor: true);
		Assert.Contains("fillBar sprite=solid_pixel fill=0 ", Dumps(output, "skip_bar").Single());
		Assert.Equal(1, Count(output, "gems skipped"));
		Assert.Equal(1, Count(output, "gems in place"));
	}

	[Fact]
	public void TheSkipBarFillsInThreeMinutesThenSkipsOnAClickAndItsPaidPurchaseSkipsAtOnce()
	{
		// Unpaid, the buy button opens the diamond store; the skip button does nothing until the bar is full.
		string output = Run(new Play(), Gallery + "click open_gems\nframes 3\nclick buyButton\nwait 1\ndump currency_store_window\nclick currency_store_window/close\n"
			+ "wait 89\nclick skip\nframes 3\ndump skip_bar\nwait 91\nclick skip\nframes 3\ndump skip_bar");
		Assert.Contains("diamonds_100", Dumps(output, "currency_store_window")[0]);
		Assert.Contains("fillBar sprite=solid_pixel fill=0.5 @640,110", Dumps(output, "skip_bar").Single());
		Assert.True(output.IndexOf("gems skipped") > output.IndexOf("\nskip_bar"));
		Assert.Equal(1, Count(output, "gems in place"));
		// With a diamond, buying skips at once; the skip is not kept.
		var play = new Play();
		File.WriteAllText(Path.Combine(play.Save, "CurrentUser.txt"), "Alice");
		File.WriteAllText(Path.Combine(play.Save, "Alice.sav"), "{\"lastScene\":\"episode_0/scene_puzzles2\",\"PCurrency\":1}");
		output = play.Run("wait 6\nclick Continue\nwait 3\nclick open_gems\nframes 3\nclick buyButton\nframes 3\ndump skip_bar");
		Assert.Equal(1, Count(output, "gems in place"));
		Assert.Empty(Dumps(output, "skip_bar"));
		var profile = play.Profile("Alice");
		Assert.Equal(0, profile.GetProperty("PCurrency").GetInt32());
		Assert.Equal(0, profile.GetProperty("itemUses").GetProperty("obj_skip").GetInt32());
	}

	[Fact]
	public void TheRatLeavesTheMazeOnceTheSwitchHasOpenedTheGate()
	{
		string output = Run(new Play(), Workshop + "click start_maze\nframes 3\nclick RatRight\nwait 1\nclick RatDown\nwait 1\ndump Rat\n"
			+ Clicks("RatUp", "RatLeft", "RatDown", "RatUp", "RatRight", "RatDown", "RatRight") + "dump Switch\n" + Leave);
		Assert.DoesNotContain("RatRight", Dumps(output, "Rat")[0]);
		Assert.Contains("sprite=switch_on", Dumps(output, "Switch")[0]);
		Assert.Equal(1, Count(output, "the rat is out"));
		Assert.Contains("episode_0/scene_puzzles2", Dumps(output, "MainScene")[0]);
	}

	[Fact]
	public void TheVaultOpensWhenEverySlotShowsItsSymbol()
	{
		string output = Run(new Play(), Workshop + "click start_vault\nwait 1\nclick Slot1\nclick Slot1_star\nclick Slot2\nclick Slot2_star\nframes 2\ndump Slot1\nclick Slot1\nclick Slot1_moon\nframes 2\nclick start_vault\nwait 1\nclick Slot1\nclick Slot1_moon\nframes 2\n" + Leave);
		Assert.Contains("sprite=sym_star @500,600", Dumps(output, "Slot1")[0]);
		Assert.DoesNotContain("vault open", Parts(output, "Slot1")[0]);
		Assert.Equal(1, Count(output, "vault open"));
		Assert.Contains("episode_0/scene_puzzles2", Dumps(output, "MainScene")[0]);
	}

	[Fact]
	public void TheCircuitClosesWhenEveryTrayIsTurnedStraightAndTheUnpoweredOneCannotTurn()
	{
		// Tray1 starts straight, Tray0 and the unpowered Tray2 a quarter turn off.
		string output = Run(new Play(), Workshop + "click start_circuit\nframes 3\n" + Clicks("Turn2", "Turn0") + "dump Tray1\nclick power\nframes 3\n" + Clicks("Turn2") + "dump Turn0\n" + Leave);
		Assert.DoesNotContain("circuit closed", Parts(output, "Tray1")[0]);
		Assert.Equal(1, Count(output, "circuit closed"));
		Assert.StartsWith(" disabled", Dumps(output, "Turn0")[0]);
		Assert.Contains("episode_0/scene_puzzles2", Dumps(output, "MainScene")[0]);
	}

	[Fact]
	public void TheShapeDoorKeyholeShowsOnlyWhileTheKeyStandsUpright()
	{
		string output = Run(new Play(), Workshop + "click start_door\nframes 3\n" + Repeat("click KeyTurn\nwait 1\ndump door_prefab\n", 3));
		string[] door = Dumps(output, "door_prefab");
		Assert.Equal(new[] { false, true, false }, door.Select(d => d.Contains("keyhole")));
	}

	[Fact]
	public void TheShapeDoorOpensWhenTheUprightKeyIsDroppedIntoTheKeyhole()
	{
		string output = Run(new Play(), Workshop + "click start_door\nframes 3\n" + Repeat("click KeyTurn\nwait 1\n", 2) + "drag Key 210 230\nframes 3\ndump KeyHole");
		Assert.Contains("  Key @", Dumps(output, "KeyHole")[0]);
		Assert.Equal(1, Count(output, "door open"));
	}

	[Fact]
	public void TheRedCrateSlidesOutOnceTheCrateInItsRowIsPushedAside()
	{
		string output = Run(new Play(), Workshop + "drag RedCrate 800 109\nframes 2\ndump RedCrate\ndrag Crate 680 300\nframes 2\ndrag RedCrate 900 109\nframes 3\ndump RedCrate");
		string[] red = Dumps(output, "RedCrate");
		Assert.Contains("@600,109", red[0]);
		Assert.Contains("@760,109", red[1]);
		Assert.Equal(1, Count(output, "crate out"));
	}

	[Fact]
	public void LinkedLeversFlipTheirNeighboursAndWinWhenAllAreDown()
	{
		string output = Run(new Play(), Workshop + "click start_switches\nclick Lever0\nclick Lever0\nclick Lever1\nclick Lever2\nframes 2\nclick Lever0\ndump Levers");
		Assert.Equal(1, Count(output, "switches set"));
		Assert.Equal(4, Dumps(output, "Levers")[0].Split("sprite=lever_down").Length - 1);
	}
}
