/*
 * Plays the opening tutorial as Alice and checks how finding, dragging and clicking items change
 * the inventory bar, the thought bubble, help boxes, objectives, variables and scene widgets.
 * Scripts chain the FindKey, UseKey and ToWorkshop steps. Dumps drops the text before the first
 * header, so element n is the nth print of that widget, and a dump that printed nothing adds no
 * element.
 */
using System.Linq;
using Xunit;

// Story items, inventory use, objectives and hints, thoughts and help boxes, variables and scene effects.
public class ItemTests
{
	const string FindKey = "click obj_key\nwait 3\n";
	/// <summary>
	/// Drags from 240,40 in the bar to 200,450 in the scene, which the next test shows opens the
	/// door.
	/// </summary>
	const string UseKey = FindKey + "drag 240 40 200 450\nwait 1\n";
	const string ToWorkshop = "click to_workshop\nwait 3\n";

	static string Run(Play play, string script) => play.Run(string.Format(Play.NewGame, "Alice") + script);

	// The parts of the output after each "dump NAME" header.
	static string[] Dumps(string output, string name) => output.Split("\n" + name + "\n").Skip(1).ToArray();

	[Fact]
	public void TheBarShowsTheOutlineUntilTheItemIsFound()
	{
		string output = Run(new Play(), "dump inventoryGrid\n" + FindKey + "dump inventoryGrid");
		string[] bar = Dumps(output, "inventoryGrid");
		Assert.Contains("itemImage sprite=key_hidden", bar[0]);
		// The ` @` right after the name makes the match exact, so key_hidden cannot satisfy it.
		Assert.Contains("itemImage sprite=key @", bar[1]);
		Assert.DoesNotContain("key_hidden", bar[1]);
	}

	[Fact]
	public void ItemsAreUsedByDragAClickAndThePendulumSlot()
	{
		// After the door opens, the note's slot is clicked, then the lens's slot, and the lens is
		// dragged from 120,40 to 875,625 onto the pendulum slot.
		string output = Run(new Play(), UseKey + "dump thought\ndump inventoryGrid\ndump help_box\nclick A00003_obj_note\nframes 3\ndump thought\ndump help_box\n"
			+ "click A00004_obj_lens\nframes 3\ndump inventoryGrid\ndrag 120 40 875 625\nwait 1\ndump thought\ndump pendulum");
		string[] thought = Dumps(output, "thought");
		Assert.Contains("The door is open.", thought[0]);
		string bar = Dumps(output, "inventoryGrid")[0];
		Assert.Contains("_obj_note", bar);
		Assert.DoesNotContain("_obj_key", bar);
		Assert.Contains("The note says", thought[1]);
		// The lens has unlimited uses: a use keeps it in the bar.
		Assert.Contains("_obj_lens", Dumps(output, "inventoryGrid")[1]);
		string[] box = Dumps(output, "help_box");
		Assert.Single(box);
		// The only help box of the run sits at 240,40, the point the key was dragged from.
		Assert.Contains("Click the note in the bar to read it.\" @240,40", box[0]);
		Assert.Contains("The clock ticks again.", thought[2]);
		Assert.Contains("pendulumGraphic sprite= alpha=0", output);
		Assert.DoesNotContain("can't find clip:ui_use_item", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AWrongDropReturnsTheItemAndRunsTheFailScripts()
	{
		var play = new Play();
		// The key is dropped at 600,525 and then at 640,150; both wrong drops return it to the
		// bar, and the fail script sets window_tried to 1 while the key's count stays 3.
		string output = Run(play, FindKey + "drag 240 40 600 525\nwait 1\ndump thought\ndump inventoryGrid\ndrag 240 40 640 150\nwait 1\ndump inventoryGrid\nclick to_hall\nwait 3");
		Assert.Contains("That doesn't work here.", Dumps(output, "thought")[0]);
		foreach (string bar in Dumps(output, "inventoryGrid")) Assert.Contains("itemImage sprite=key @", bar);
		var profile = play.Profile("Alice");
		Assert.Equal(1, profile.GetProperty("vars").GetProperty("window_tried").GetInt32());
		Assert.Equal(3, profile.GetProperty("items").GetProperty("obj_key").GetInt32());
	}

	[Fact]
	public void TheHintTrailLeadsToTheActiveObjectiveWhichFindingCompletes()
	{
		var play = new Play();
		// After a 60-second wait, the hint pressed in the key's own scene marks obj_key with a
		// particle and disables the button; finding the key then stores 31 for the objective and
		// records it as used.
		string output = Run(play, "wait 60\nclick episodehintButton\nframes 5\ndump\n" + FindKey + "click to_hall\nwait 3");
		Assert.Contains("(Particle) obj_key", output);
		Assert.Contains("episodehintButton disabled", output);
		var profile = play.Profile("Alice");
		Assert.Equal(31, profile.GetProperty("objectives").GetProperty("obj_find_key").GetInt32());
		Assert.Equal("obj_find_key", profile.GetProperty("userProperties").GetProperty("used_objectives").GetString());
	}

	[Fact]
	public void AnIncrementMovesTheActiveObjectiveOnToComplete()
	{
		var play = new Play();
		// Clicking key_hook in the hall brings the objective to the same 31 that finding the key
		// does.
		Run(play, "click to_hall\nwait 3\nclick key_hook\nframes 2\nclick to_tutorial\nwait 3");
		Assert.Equal(31, play.Profile("Alice").GetProperty("objectives").GetProperty("obj_find_key").GetInt32());
	}

	[Fact]
	public void InAnotherSceneTheHintIsAThoughtAndAUsedHintIsNotChargedAgain()
	{
		string output = Run(new Play(), "click to_hall\nwait 60\nclick episodehintButton\nframes 3\ndump thought\ndump episodehintButton\n"
			+ "wait 60\nclick episodehintButton\nframes 3\ndump episodehintButton");
		Assert.Contains("The key must be somewhere in this room.", Dumps(output, "thought")[0]);
		Assert.DoesNotContain("(Particle)", output);
		Assert.Contains("episodehintButton disabled", output);
		// The second press comes a minute later; the final dump shows the button followed directly
		// by its position, with no disabled, so the used hint was not charged again.
		Assert.Contains("\nepisodehintButton @", output);
	}

	[Fact]
	public void AConversationRunsLineByLineThenQueuedHelpBoxesShowInTurn()
	{
		string output = Run(new Play(), "click painting\nframes 3\ndump thought\nclick bubble\nframes 3\ndump thought\nclick bubble\nframes 3\ndump thought\n"
			+ "dump help_box\nclick okButton\nframes 3\ndump help_box\nclick okButton\nframes 3\ndump help_box");
		string[] thought = Dumps(output, "thought");
		// Only two thought dumps exist because the third, after the second bubble click, prints
		// nothing once the conversation has ended.
		Assert.Equal(2, thought.Length);
		Assert.Contains("Grandpa painted this.", thought[0]);
		Assert.Contains("portraitLeft sprite=lily_normal", thought[0]);
		Assert.Contains("Look closer, child.", thought[1]);
		Assert.Contains("speakerLabel label=\"Grandpa\"", thought[1]);
		Assert.Contains("portraitRight sprite=grandpa", thought[1]);
		string[] boxes = Dumps(output, "help_box");
		// Each okButton closes one queued box and shows the next, so the third help_box dump
		// prints nothing.
		Assert.Equal(2, boxes.Length);
		Assert.Contains("Click things in the room", boxes[0]);
		Assert.Contains("Drag items from the bar", boxes[1]);
	}

	[Fact]
	public void VariablesTurnTheDialAndOpenTheHatch()
	{
		string output = Run(new Play(), ToWorkshop + "click dial_knob\nclick dial_knob\nframes 2\ndump dial_face\nclick dial_knob\nframes 2\ndump dial_face\n"
			+ "click lever\nframes 3\ndump hatch\nclick lever\nframes 3\ndump hatch\nclick hatch\nframes 3\ndump thought");
		string[] dial = Dumps(output, "dial_face");
		// Two knob clicks show dial_2 and the third shows dial_0, so the dial wraps after its last
		// position.
		Assert.Contains("sprite=dial_2", dial[0]);
		Assert.Contains("sprite=dial_0", dial[1]);
		string[] hatch = Dumps(output, "hatch");
		// Only the first line of each dump, the hatch itself, is checked, so hidden children
		// printed below it cannot affect the result.
		Assert.Contains("hidden", hatch[0].Split('\n')[0]);
		Assert.DoesNotContain("hidden", hatch[1].Split('\n')[0]);
		Assert.Contains("A hatch opened", output);
		Assert.Contains("lever = 1", output);
	}

	[Fact]
	public void TheCandleSetsOffTheWorkshopEffects()
	{
		// The film shows each stage for its duration, stays at its last stage when the crank steps it on, and is still there after leaving the scene; the light follows the scene's keyframes.
		string output = Run(new Play(), ToWorkshop + "dump MainScene\ndump Ambient Light\nclick candle\nwait 1\ndump film\nwait 1\ndump MainScene\ndump Ambient Light\nclick crank\nwait 1\nclick to_tutorial\nwait 3\nclick to_workshop\nwait 3\ndump film");
		// Each Ambient Light value is read up to its line end: 0.5 before the candle, 1 two
		// seconds after it.
		Assert.Equal(new[] { "0.5", "1" }, output.Split("\nAmbient Light intensity=").Skip(1).Select(l => l.Split('\n')[0]));
		string[] film = Dumps(output, "film");
		Assert.Contains("sprite=film_1", film[0]);
		Assert.Contains("sprite=film_2", film[1]);
		// scene[0] is the workshop before the candle and scene[1] is the same scene two seconds
		// after lighting it.
		string[] scene = Dumps(output, "MainScene");
		Assert.Contains("moth\n      UISprite sprite=moth @1020,", scene[0]);
		Assert.Contains("board sprite=sign @1000,400", scene[0]);
		Assert.Contains("Dust(Clone)", scene[0]);
		string after = scene[1];
		Assert.Contains("candle\n      UISprite sprite=candle alpha=0 ", after);
		Assert.Contains("ghost\n      UISprite sprite=ghost @", after);
		Assert.Contains("sparkle\n      UITexture alpha=0.5 @", after);
		Assert.Contains("texture=poster_lit", after);
		Assert.Contains("sprite=lamp_on", after);
		Assert.Contains("sprite=film_2", after);
		Assert.Contains("board sprite=sign @1000,350", after);
		Assert.Contains("letter\n      UISprite sprite=letter @", after);
		Assert.DoesNotContain("Dust(Clone)", after);
		Assert.Contains("music_box\n      UISprite sprite=music_box @", after);
		Assert.Contains("OpenURL: https://example.com/workshop", output);
		Assert.DoesNotContain("tried to go to stage", output);
	}

	[Fact]
	public void AWidgetHoldingExclusivityTakesEveryClickUntilItDropsIt()
	{
		// After the candle and the music box, the first knob click is taken by the widget holding
		// exclusivity and the dial stays at dial_0; key_hole releases it, and the next knob click
		// moves the dial to dial_1.
		string output = Run(new Play(), ToWorkshop + "click candle\nwait 1\nclick music_box\nframes 2\nclick dial_knob\nframes 2\ndump dial_face\n"
			+ "click key_hole\nframes 2\nclick dial_knob\nframes 2\ndump dial_face\ndump ghost");
		string[] dial = Dumps(output, "dial_face");
		Assert.Contains("sprite=dial_0", dial[0]);
		Assert.Contains("sprite=dial_1", dial[1]);
		Assert.Contains("sprite=ghost alpha=0 hidden", Dumps(output, "ghost")[0]);
	}
}
