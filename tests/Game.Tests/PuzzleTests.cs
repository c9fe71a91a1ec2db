using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The mini-puzzles of the puzzle room (episode_0/scene_puzzles), each in its close-up.
// A close-up point (x,y) shows on screen at (240+x, 650-y); pieces are dropped a little inside their pegs.
public class PuzzleTests
{
	static string Solve(string puzzle, string moves)
	{
		string output = new Play().Run(string.Format(Play.NewGame, "Alice") + "click to_puzzles\nwait 3\nclick open_" + puzzle + "\nframes 3\n" + moves);
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	static int Count(string output, string line) => output.Split('\n').Count(l => l.Trim() == line);

	// The parts of the output after each "dump NAME" header.
	static string[] Dumps(string output, string name) => output.Split("\n" + name + "\n").Skip(1).ToArray();

	[Fact]
	public void DialsOpenWhenEveryDialAndBothWatchHandsStandRight()
	{
		// dial_a one step, dial_b two (turning its linked dial_c too); a quarter turn of the minute hand moves the hour hand half as far.
		string output = Solve("dials", "clickat 390 450\nclickat 540 450\ndump dial_c\nclickat 540 450\ndrag 890 395 835 450\nframes 2");
		Assert.Equal(1, Count(output, "dials solved"));
		Assert.DoesNotContain("dials solved", output.Split("\ndial_c\n")[0]);
		Assert.Equal(1, Count(output, "watch set"));
	}

	[Fact]
	public void TheTurntablePathMustReachItsOwnFinish()
	{
		// Each click turns the table an eighth forward from five eighths: the first leads the path into the trap, the fourth (past upright) out.
		string[] parts = Solve("turntables", "click t1\nframes 2\ndump t1\nclick t1\nclick t1\nclick t1\nframes 2").Split("\nt1\n");
		Assert.Contains("path broken", parts[0]);
		Assert.DoesNotContain("solved", parts[0]);
		Assert.Contains("path connected", parts[1]);
		Assert.Contains("turntables solved", parts[1]);
	}

	[Fact]
	public void PegsRunTheRightOrWrongScriptAndAPrefabPieceSpringsBack()
	{
		string output = Solve("pegs", "drag 440 450 700 440\ndump cup\ndrag 700 440 850 440\ndrag 440 280 690 250\nframes 2\ndump vase\ndrag 440 280 700 440\nframes 2\ndump pegs");
		Assert.Contains("cup on the wrong peg", output.Split("\ncup\n")[0]);
		Assert.Contains("sprite=vase @440,280", Dumps(output, "vase")[0]);
		Assert.Contains("cup on its peg", Dumps(output, "cup")[0]);
		string pegs = Dumps(output, "pegs")[0];
		Assert.Contains("sprite=cup_placed @840,450", pegs);
		Assert.Contains("sprite=vase @690,450", pegs);
		Assert.Equal(1, Count(output, "vase on its peg"));
	}

	[Fact]
	public void FusesThatShareALineAreEjectedUntilFourStandApart()
	{
		// (0,1) then (1,1) ejects the first fuse and blows once; (2,0) ejects (1,1) without blowing again; then (1,3), (0,1), (3,2).
		string output = Solve("fuses", "drag 380 550 690 540\ndrag 380 450 690 440\ndrag 380 350 590 340\nframes 2\ndump fuse_ws\n"
			+ "drag 380 450 890 440\ndrag 380 550 690 540\ndrag 380 250 790 240\nframes 2");
		string board = Dumps(output, "fuse_ws")[0];
		Assert.Contains("sprite=fuse @380,550", board);
		Assert.Contains("sprite=fuse @380,450", board);
		Assert.Equal(1, Count(output, "fuses blew"));
		Assert.DoesNotContain("fuses solved", output.Split("\nfuse_ws\n")[0]);
		Assert.Equal(1, Count(output, "fuses solved"));
	}

	[Fact]
	public void GearsTurnOnlyWithTheCogOnItsPeg()
	{
		// The gears are drawn from their corner on the peg, so a turn moves them round it: in 90 frames the motor
		// (half of 2 degrees a frame) turns a quarter and the cog it drives (2 degrees a frame, the default factor) a half.
		string output = Solve("gears", "drag 460 200 920 220\nwait 1\ndump cog\ndrag 910 230 690 370\nwait 1\ndump gears\nframes 90\ndump gears");
		string[] parts = output.Split("\ncog\n");
		Assert.Contains("cog slips", parts[0]);
		Assert.DoesNotContain("gears turn", parts[0]);
		Assert.Contains("gears turn", parts[1]);
		string[] gears = Dumps(output, "gears");
		Assert.Contains("sprite=gear @443,377", gears[0]);
		Assert.Contains("sprite=gear @437,497", gears[1]);
		Assert.Contains("sprite=gear @702,462", gears[0]);
		Assert.Contains("sprite=gear @538,418", gears[1]);
	}

	[Fact]
	public void TheCodeLockLightsShowHowCloseTheGuessIs()
	{
		// The code is random: the first guess opens the lock, or shows both symbols right but misplaced, and swapping them opens it.
		// The third peg has no light, so it takes no part; skipping fills the two that do, and a new game's lock is unsolved again.
		string output = Solve("lock", "drag 390 500 600 440\ndrag 390 320 750 440\nframes 2\ndump lock_ws\ndrag 740 450 600 440\nframes 2\ndump lock_ws");
		string[] boards = Dumps(output, "lock_ws");
		bool first = boards[0].Contains("light_green");
		Assert.Equal(2, Regex.Matches(boards[0], first ? "sprite=light_green" : "sprite=light_amber").Count);
		Assert.Equal(2, Regex.Matches(boards[1], "sprite=light_green").Count);
		Assert.Equal(1, Count(output, "lock opened"));
		Assert.Equal(first, output.Split("\nlock_ws\n")[0].Contains("lock opened"));
		const string skip = "sendmessage lock_ws skipPuzzle\nframes 2\n";
		output = Solve("lock", skip + "click closeButton\nwait 1\nclick optionsToggle\nclick mainmenu\n" + string.Format(Play.NewGame, "Bob")
			+ "click to_puzzles\nwait 3\nclick open_lock\nframes 3\n" + skip);
		Assert.Equal(2, Count(output, "lock opened"));
	}

	[Fact]
	public void TheWireCheckFailsAndResetsUntilBothEndsSitRight()
	{
		string output = Solve("wires", "click check_wires\ndrag 350 470 530 460\ndrag 350 320 830 460\nclick check_wires\nframes 2\ndump wire_ws\n"
			+ "drag 350 470 530 460\ndrag 350 320 830 310\nclick check_wires\nframes 2");
		Assert.Equal(2, Count(output, "wires sparked"));
		Assert.Contains("sprite=clamp @350,470", Dumps(output, "wire_ws")[0]);
		Assert.Contains("sprite=clamp @350,320", Dumps(output, "wire_ws")[0]);
		Assert.Contains("wires connected", Dumps(output, "wire_ws")[0]);
	}

	[Fact]
	public void JigsawPiecesSnapTogetherAndTheWholeCompletesIt()
	{
		// In the second close-up both pieces are turned half round, so piece_e joins on piece_d's left and piece_d stays put.
		string output = Solve("jigsaw", "drag 790 250 550 240\nframes 2\ndump jigsaw\ndrag 440 250 600 490\nframes 2\ndump jigsaw\n"
			+ "click closeButton\nwait 1\nclick open_jigsaw2\nframes 3\ndrag 740 300 450 490\nframes 2\ndump jigsaw2");
		string[] boards = Dumps(output, "jigsaw");
		Assert.Contains("sprite=piece_c @540,250", boards[0]);
		Assert.DoesNotContain("jigsaw complete", output.Split("\njigsaw\n")[0]);
		Assert.Contains("sprite=piece_b @590,500", boards[1]);
		Assert.Contains("sprite=piece_c @690,500", boards[1]);
		Assert.Equal(1, Count(output, "jigsaw complete"));
		Assert.Contains("sprite=piece_b @540,500", Dumps(output, "jigsaw2")[0]);
		Assert.Contains("sprite=piece_c @440,500", Dumps(output, "jigsaw2")[0]);
	}

	[Fact]
	public void TheLeverSlidesPastMostOfItsTrackToFreeTheBolt()
	{
		string output = Solve("sliders", "drag 370 270 720 270\ndrag 370 520 570 520\nwait 1\ndump sliders\ndrag 570 520 720 520\nwait 1\ndump sliders\n"
			+ "drag 370 270 720 270\nwait 1\ndump bolt");
		string[] boards = Dumps(output, "sliders");
		Assert.Contains("sprite=bolt @370,270", boards[0]);
		Assert.Contains("sprite=lever @570,520", boards[0]);
		Assert.Contains("sprite=shadow @570,420", boards[0]);
		Assert.DoesNotContain("lever pulled", output.Split("\nsliders\n")[0]);
		Assert.Contains("sprite=shadow @770,420", boards[1]);
		Assert.Contains("sprite=bolt @770,270", Dumps(output, "bolt")[0]);
		Assert.Equal(1, Count(output, "bolt drawn"));
	}
}
