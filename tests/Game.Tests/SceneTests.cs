/*
 * Drives a Play session with newline-separated commands (click, drag, move, scroll, wait, frames,
 * dump) and asserts on the text it returns, mostly on "fired <kind>" lines and widget dumps. Most
 * tests start from Hall, and Seen turns a widget's dumps into position strings in the order they
 * were taken. Each Play instance keeps its state between Run calls, so a second Run goes on from
 * where the first stopped.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Exploring a scene: moving between scenes, panning and zooming, cursor and tooltips, scripts and timed actions,
// activators, close-ups, conditionals.
public class SceneTests
{
	// A new game, then the nav arrow from the tutorial into the hall (episode_0/scene_hall.xml).
	static readonly string Hall = string.Format(Play.NewGame, "Alice") + "click to_hall\nwait 3\n";

	// Where each dump showed the widget: "x,y" (screen pixels), with " alpha=.." and " hidden" when so.
	static string[] Seen(string output, string name) =>
		Regex.Matches(output, "\n *" + name + "\n +UITexture texture=\\w+( alpha=[\\d.]+)?( hidden)? @(-?\\d+,-?\\d+)")
			.Select(m => m.Groups[3].Value + m.Groups[1].Value + m.Groups[2].Value).ToArray();

	[Fact]
	public void MovingToAnotherSceneAndBackKeepsItsState()
	{
		var play = new Play();
		// The loader is dumped at 5 and again at 13 frames so that both "fired" lines appear
		// between the two dumps in a fixed order.
		string output = play.Run(string.Format(Play.NewGame, "Alice") + "click to_hall\nframes 5\ndump scene_loader\nframes 8\ndump scene_loader\nwait 3\n"
			+ "click candle\nclick to_tutorial\nwait 3\ndump MainScene\nclick to_hall\nwait 3\ndump MainScene");
		// The hall is entered once the loading screen has faded in, and its scene-entry script runs once the screen has faded out.
		Assert.Contains("scene_loader\nfired GuiEntry\nscene_loader\nfired SceneEntry\n", output);
		Assert.Contains("episode_0/scene_tutorial\n", output);
		// The flame is dumped only through MainScene on the way back, and it is still hidden then,
		// so the candle clicked before leaving stays put out.
		Assert.Equal(new[] { "1130,530 hidden" }, Seen(output, "flame"));
		Assert.Contains("fired SceneTransition", output);
		// lastScene follows the most recent scene that was entered, which is the hall again after
		// the round trip.
		Assert.Equal("episode_0/scene_hall", play.Profile("Alice").GetProperty("lastScene").GetString());
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void DragPansAndTheWheelZoomsWithinTheSceneAndScriptsPanAndLock()
	{
		string output = new Play().Run(Hall + "drag 800 400 300 400\ndump glow\ndrag 300 400 1200 400\ndump glow\nscroll 5\ndump glow\nscroll -5\n" +
			"dump gameplay\nclick shutter\nframes 2\ndump gameplay\nclick window\nwait 3\ndump glow");
		// Dragging left by 500 moves glow from 350 to -150. The 900-pixel drag back moves it only
		// 500, to 350, so panning stops at the scene's edge. The scroll of 5 then gives 60,900.
		// The last value, -930, is taken after clicking window, so it comes from a script pan.
		Assert.Equal(new[] { "-150,650", "350,650", "60,900", "-930,650" }, Seen(output, "glow"));
		// Only one gameplay dump lists panRightButton, so clicking shutter locks panning and hides
		// that button.
		Assert.Single(Regex.Matches(output, "panRightButton"));
	}

	[Fact]
	public void TheCursorAndTooltipChangeOverWidgetsThatNameThem()
	{
		// The tooltip's text is set as soon as the cursor is over the portrait, but it only fades
		// in after a delay: alpha is 0 at 0.5 s and 1 at 1.5 s.
		string output = new Play().Run(Hall + "move 600 620\ndump cursor\nwait 0.5\ndump Tooltip\nwait 1\ndump Tooltip\nmove 80 400\nwait 1.5\ndump Tooltip\ndump cursor");
		Assert.Single(Regex.Matches(output, "cursor sprite=look @600,620"));
		Assert.Contains("text label=\"\" alpha=0 ", output);
		Assert.Contains("text label=\"An old family portrait\" alpha=1 @", output);
		Assert.Contains("text label=\"Go to the study\" @", output);
	}

	[Fact]
	public void ScriptKeyframesAndTimedActionsPlayAndASceneChangeRunsThemOut()
	{
		string output = new Play().Run(Hall + "click lamp\nwait 1.2\ndump glow\nwait 1\ndump glow\nclick lamp\nclick to_tutorial\nwait 3\nclick to_hall\nwait 3\ndump glow");
		// At 1.2 s glow is partway through its keyframes, with alpha 0.52. One second later it has
		// settled at 550 with alpha 0.2. After leaving the scene and coming back it sits at 750.
		Assert.Equal(new[] { "470,650 alpha=0.52", "550,650 alpha=0.2", "750,650 alpha=0.2" }, Seen(output, "glow"));
		// The lamp's 1 s timed action has already run when glow is first dumped, and its 2 s one
		// has not.
		Assert.True(output.IndexOf("lamp 1s") < output.IndexOf("\nglow") && output.IndexOf("lamp 2s") > output.IndexOf("\nglow"));
		// The second lamp click is followed at once by a scene change, and its 2 s action still
		// runs, so the change finishes pending timed actions rather than dropping them.
		Assert.Equal(2, Regex.Matches(output, "lamp 2s").Count);
	}

	[Fact]
	public void EveryActivatorKindFiresOnItsTrigger()
	{
		string output = new Play().Run(Hall + "click bell\nmove 1000 200\nmove 600 200\nclick obj_matches\nwait 2\nclick *_obj_note\n" +
			"drag *_obj_matches 1130 470\nwait 1\nclick puzzle_box\nclick medal\nclick bust\nclick bubble\nclick bubble\nclick panRightButton\n" +
			"click cabinet\nclick closeButton\nwait 60\nclick episodehintButton\nclick to_tutorial\nwait 3");
		// Each kind must fire at least once somewhere in the script above.
		foreach (string kind in new[] { "SceneEntry", "GuiEntry", "SimpleTimer", "RandomTimer", "MouseDown", "MouseApproach", "MouseApproachWhenToolActive",
			"ConditionalCheck", "HiddenItemFound", "HintUsed", "InventoryItemClicked", "PuzzleCompleted", "SubSceneOpened", "SubSceneClosed",
			"SceneTransition", "ConversationEnded", "ServiceActivated", "Pan" })
			Assert.Contains("fired " + kind + "\n", output);
		// The vase fires MouseApproach only when the pointer comes within range, with messages on
		// the way in and on the way out.
		Assert.Contains("near the vase\nfired MouseApproach\naway from the vase", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SingleUseActivatorsStaySpentAcrossAReload()
	{
		var play = new Play();
		Assert.Contains("fired SceneEntry", play.Run(Hall + "click to_tutorial\nwait 3"));
		// The wait and the Continue click in this second script bring the profile back. Back in
		// the hall, panRightButton is shown and the once-only activators stay silent.
		string output = play.Run("wait 6\nclick Continue\nwait 5\nclick to_hall\nwait 3\ndump gameplay");
		Assert.Contains("panRightButton", output);
		foreach (string kind in new[] { "SceneEntry", "GuiEntry", "SimpleTimer", "RandomTimer" })
			Assert.DoesNotContain("fired " + kind, output);
	}

	[Fact]
	public void CloseUpsTakeTheInputCloseByButtonOrActionAndCanBeLocked()
	{
		string output = new Play().Run(Hall + "click cabinet\nwait 1\ndump subscene_panel\nclickat 80 400\ndrag 800 700 300 700\nclick knob\n" +
			"click closeButton\nwait 1\ndump glow\nclick safe\nwait 1\ndump subscene_panel\nclick dial\ndump subscene_panel\nclick closeButton\nwait 1\n" +
			"click cabinet\nwait 1\nclick latch\nwait 1\ndump subscene_panel");
		Assert.Contains("fired SubSceneOpened\nsubscene_panel\n", output);
		Assert.Contains("knob\nfired SubSceneClosed\n", output);
		Assert.DoesNotContain("fired SceneTransition", output);
		// The drag made inside the close-up does not pan the scene, so glow keeps its 350.
		Assert.Equal(new[] { "350,650" }, Seen(output, "glow"));
		Assert.Equal(2, Regex.Matches(output, "  closeButton").Count);
		Assert.Contains("latch\nfired SubSceneClosed\n", output);
		// One panel dump comes from each close-up that was open, including the one after clicking
		// dial, which leaves the safe open.
		Assert.Equal(3, Regex.Matches(output, "\nsubscene_panel\n").Count);
	}

	[Fact]
	public void ConditionalsGateTargetsAndPickTheFirstPassingCase()
	{
		string output = new Play().Run(Hall + "click trapdoor\nclick bell\nclick bell\ndump trapdoor\nclick trapdoor\nclick trapdoor\ndump trapdoor");
		// The second bell click makes the conditional pass, and only the first matching case runs.
		Assert.Contains("first ring\nfired MouseDown\nfired ConditionalCheck\nring again\nfired MouseDown\n", output);
		Assert.Single(Regex.Matches(output, "trapdoor opened"));
		// The trapdoor opens once, and afterwards its dump shows it hidden.
		Assert.Contains("trapdoor\n  UITexture alpha=0 @290,310\ntrapdoor opened\ntrapdoor\n  UITexture alpha=0 hidden @290,310", output);
	}

	[Fact]
	public void AScriptedCongratulationShowsItsImageRunsItsScriptOnCloseAndTheWindowQueueGoesOn()
	{
		string output = new Play().Run(Hall + "click trophy\nwait 1\ndump congrats_box\nclick close\nwait 1\nclick exitMemoryButton\nwait 1\ndump exit_memory_window");
		// box[0] is the text before the congrats box is dumped and box[1] the text after it, so
		// the script line "congratulated" must appear only once the box is closed.
		string[] box = output.Split("\ncongrats_box\n");
		Assert.Contains("foundImage texture=prop @", box[1]);
		Assert.DoesNotContain("congratulated", box[0]);
		Assert.Contains("\ncongratulated\n", box[1]);
		Assert.Contains("  leave @", output.Split("\nexit_memory_window\n")[1]);
	}

	[Fact]
	public void ATransitionToAMissingSceneFileIsIgnored()
	{
		var play = new Play();
		string output = play.Run(Hall + "click to_attic\nwait 3\ndump MainScene");
		// The missing file is reported, the hall stays loaded and lastScene is left unchanged.
		Assert.Contains("not found: 'data/xml/episode_0/scene_attic'", output);
		Assert.Contains("  episode_0/scene_hall\n", output);
		Assert.Equal("episode_0/scene_hall", play.Profile("Alice").GetProperty("lastScene").GetString());
		Assert.DoesNotContain("Exception", output);
	}
}
