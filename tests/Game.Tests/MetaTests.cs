/*
 * Starts a new game as Alice, outside the editor unless a test asks for it, plays through the
 * hub's windows by script, and checks dumped window text and the profile JSON: currencies,
 * itemUses, vars, quests, episodes and loot rolls. Hub takes the tutorial into the hub and clears
 * the windows that open there in turn, so most tests begin from a quiet hub holding 125 coins.
 * Where a reward depends on chance, the test reads lootRolls and lootCounter from the profile and
 * predicts the outcome from the stored roll.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// Quests, episodes and the map, loot, the store and its promos, powerups, exhibits, the social windows, saving, the
// window queue, sound, language, analytics, pausing and notifications. The tutorial's target to_hub finishes episode_0
// and goes to the hub; its chest gives the powerups.
public class MetaTests
{
	const string ToHub = "click to_hub\nwait 5\n";
	// The episode's rewards, the first quest's rewards, then the next quest's info window closed.
	const string Claims = "click claim\nwait 2\nclick claim\nwait 2\nclick close\nwait 1\n";
	/// <summary>
	/// ToHub alone leaves the reward and quest windows open, which the queue and drop-table tests
	/// rely on.
	/// </summary>
	internal const string Hub = ToHub + Claims;

	/// <summary>
	/// editor defaults to false here, so the cheat keys and console stay off unless a test passes
	/// true.
	/// </summary>
	static string Run(Play play, string script, bool editor = false) => play.Run(string.Format(Play.NewGame, "Alice") + script, editor);

	static string[] Dumps(string output, string name) => output.Split("\n" + name + "\n").Skip(1).ToArray();

	/// <summary>
	/// JsonElement.GetProperty throws KeyNotFoundException for a missing name, so an item must be
	/// stored in itemUses, even with 0, before it can be read here.
	/// </summary>
	static int Uses(JsonElement profile, string item) => profile.GetProperty("itemUses").GetProperty(item).GetInt32();

	/// <summary>
	/// Tests pass lootCounter - 1 for the latest roll, and 0 for the first roll of the game.
	/// </summary>
	static int Roll(JsonElement profile, int i) => profile.GetProperty("lootRolls")[i].GetInt32();

	[Fact]
	public void QuestTasksProgressFromItemsScenesAndVariablesAndPayTheirRewards()
	{
		var play = new Play();
		// The lantern ticks the first gallery task; task1helper leads to the lamp, whose lighting
		// completes the quest and opens its complete window.
		string output = Run(play, Hub + "click obj_lantern\nwait 3\nclick q_gallery\nwait 1\ndump quest_info\nclick task1helper\nwait 5\nclick lamp\nwait 3\n"
			+ "dump quest_complete_window\nclick claim\nwait 2\ndump quest_icons");
		string info = Dumps(output, "quest_info")[0];
		Assert.Contains("nameLabel label=\"Light the Gallery\"", info);
		Assert.Contains("label label=\"Find the lantern 1/1\"", info);
		Assert.Contains("label label=\"Light the gallery lamp 0/1\"", info);
		Assert.Contains("task1helper", info);
		// A finished task loses its helper, so only task1helper is listed.
		Assert.DoesNotContain("task0helper", info);
		string done = Dumps(output, "quest_complete_window")[0];
		Assert.Contains("quantityLabel label=\"x40\"", done);
		Assert.Contains("nameLabel label=\"Quest Hint\"", done);
		Assert.DoesNotContain("q_gallery", Dumps(output, "quest_icons")[0]);
		var profile = play.Profile("Alice");
		// The gallery's table links loot_bonus (1-50 a spyglass, else a compass): the window shows the link's roll, the claim grants it once.
		bool spyglass = Roll(profile, profile.GetProperty("lootCounter").GetInt32() - 1) <= 50;
		Assert.Contains(spyglass ? "nameLabel label=\"Spyglass\"" : "nameLabel label=\"Compass\"", done);
		// One use comes from the gallery's bonus, plus one if roll 0 was 50 or less, because that
		// roll gave a spyglass in the episode rewards; roll 0 at 30 gives 2 here, at 70 gives 1.
		Assert.Equal((Roll(profile, 0) <= 50 ? 1 : 0) + 1, Uses(profile, "obj_spyglass_hint") + Uses(profile, "obj_compass_hint"));
		Assert.Equal(new[] { "q_tutorial", "q_gallery" }, profile.GetProperty("quests").EnumerateArray().Select(q => q.GetString()));
		// 100 from episode_0, 25 from the first quest and 40 from the gallery quest.
		Assert.Equal(100 + 25 + 40, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal(2, Uses(profile, "obj_quest_hint"));
		// Its link to skip_bonus repeats twice, so one skip twice over is shown and granted.
		Assert.Contains("nameLabel label=\"Skip\"", done);
		Assert.Equal(2, Uses(profile, "obj_skip"));
		// The gallery counts as a secondary quest, so the counter starts at 1.
		Assert.Equal(1, profile.GetProperty("vars").GetProperty("total_secondary_quests_completed").GetInt32());
	}

	[Fact]
	public void AnEpisodeStartsWithItsKeyTravelsByTheMapAndEndsWithItsRewards()
	{
		var play = new Play();
		// The first door click opens the confirmation, priced at 1 and at 5 diamonds with Play
		// disabled; buyButton pays the diamonds. After leaving through the exit, the second door
		// visit uses playButton, since the episode is now owned.
		string output = Run(play, Hub + "click mapButton\nwait 1\nclick gallery\nwait 4\ndump MainScene\nclick mapButton\nwait 1\nclick hub\nwait 4\n"
			+ "click ep1_door\nwait 1\ndump ep_confirm\nclick buyButton\nwait 4\ndump MainScene\nclick exitMemoryButton\nwait 1\nclick leave\nwait 4\n"
			+ "click ep1_door\nwait 1\nclick playButton\nwait 4\nclick desk\nwait 5\ndump episode_rewards\nclick claim\nwait 2\ndump MainScene");
		string[] scenes = Dumps(output, "MainScene");
		Assert.Contains("hub/scene_gallery", scenes[0]);
		string confirm = Dumps(output, "ep_confirm")[0];
		Assert.Contains("titleLabel label=\"The Old Study\"", confirm);
		Assert.Contains("costLabel label=\"1\"", confirm);
		Assert.Contains("diamondCostLabel label=\"5\"", confirm);
		Assert.Contains("playButton disabled", confirm);
		Assert.Contains("episode_1/scene_study", scenes[1]);
		Assert.Contains("quantityLabel label=\"x50\"", Dumps(output, "episode_rewards")[0]);
		Assert.Contains("hub/scene_hub", scenes[2]);
		var profile = play.Profile("Alice");
		// The tutorial's episode comes first and the bought one second, in the order they were
		// finished.
		Assert.Equal(new[] { "episode_0", "episode_1" }, profile.GetProperty("episodes").EnumerateArray().Select(e => e.GetString()));
		// Buying the episode takes the 5 diamonds from the starting 10.
		Assert.Equal(10 - 5, profile.GetProperty("PCurrency").GetInt32());
		// The episode's table links loot_bonus, which rolls its own roll: 1-50 a spyglass, else a compass.
		int bonus = Roll(profile, profile.GetProperty("lootCounter").GetInt32() - 1);
		Assert.Equal(bonus <= 50 ? 0 : 1, Uses(profile, "obj_compass_hint"));
	}

	[Fact]
	public void AReplayedEpisodePaysItsDropOnlyOnce()
	{
		var play = new Play();
		string output = Run(play, Hub + "click ep1_door\nwait 1\nclick buyButton\nwait 4\nclick desk\nwait 5\ndump episode_rewards\nclick claim\nwait 2\n"
			+ "click ep1_door\nwait 1\nclick playButton\nwait 4\nclick desk\nwait 5\ndump episode_rewards");
		Assert.Single(Dumps(output, "episode_rewards"));
		// The second finish opens no reward window, so coins stay at 125 plus the single 50.
		Assert.Equal(125 + 50, play.Profile("Alice").GetProperty("NCurrency").GetInt32());
	}

	[Fact]
	public void TheDropTableRollPicksTheRewardsAndTheRewardScreenPlaysItsStinger()
	{
		var play = new Play();
		string output = Run(play, ToHub + "dump episode_rewards\n" + Claims + "click gramophone\nwait 1\nclick gramophone_stop\nframes 2\ndump Sound Manager");
		var profile = play.Profile("Alice");
		// One roll decides the pick: 50 or less gives one spyglass use, 51 or more two radar uses,
		// and never both.
		bool low = Roll(profile, 0) <= 50;
		string rewards = Dumps(output, "episode_rewards")[0];
		Assert.Contains("quantityLabel label=\"x100\"", rewards);
		Assert.Contains("quantityLabel label=\"x10\"", rewards);
		Assert.Contains(low ? "nameLabel label=\"Spyglass\"" : "nameLabel label=\"Radar\"", rewards);
		Assert.DoesNotContain(low ? "Radar" : "Spyglass", rewards);
		Assert.Equal(low ? 1 : 0, Uses(profile, "obj_spyglass_hint"));
		Assert.Equal(low ? 0 : 2, Uses(profile, "obj_radar_hint"));
		// ToHub and Claims alone make 125 coins, the 100 shown here plus the first quest's 25.
		Assert.Equal(125, profile.GetProperty("NCurrency").GetInt32());
		Assert.Contains("playing=ui_puzzle_complete_stinger", Dumps(output, "Sound Manager")[0]);
	}

	[Fact]
	public void TheShopSellsForCoinsAndDiamondsAndRealMoneyNeverPays()
	{
		var play = new Play();
		// Three buys from the store, one from the boosts tab, then a real-money coins_1000 buy
		// from the currency store.
		string output = Run(play, Hub + "click store\nwait 1\nclick *obj_quest_hint/buyButton\nwait 1\nclick *obj_compass_hint/buyButton\nwait 1\nclick boostsTab\nwait 1\n"
			+ "click *obj_double_coins/buyButton\nwait 1\nclick close\nwait 1\nclick storage\nwait 1\ndump storage\nclick close\nwait 1\nclick addCoins\nwait 1\n"
			+ "dump currency_store_window\nclick coins\nwait 1\nclick *coins_1000/buyButton\nwait 2\ndump currency_store_window\ndump purchase_loader\ndump currencybar\ndump cashbar");
		string storage = Dumps(output, "storage")[0];
		foreach (string item in new[] { "obj_quest_hint", "obj_compass_hint", "obj_double_coins" }) Assert.Contains("\n    " + item + "\n", storage);
		string[] store = Dumps(output, "currency_store_window");
		Assert.Contains("nameLabel label=\"A pouch of diamonds\"", store[0]);
		// Five credits at ten cents each.
		Assert.Contains("symbolLabel label=\"$\"", store[0]);
		Assert.Contains("amountLabel label=\"0.50\"", store[0]);
		Assert.Contains("nameLabel label=\"A chest of coins\"", store[1]);
		// The real-money buy shows no purchase loader and pays nothing, so the bars show only the
		// coin and diamond buys: 125 - 50 - 30 = 45 coins and 10 - 3 = 7 diamonds.
		Assert.Empty(Dumps(output, "purchase_loader"));
		Assert.Contains("coinsText label=\"45\"", output);
		Assert.Contains("diamondsText label=\"7\"", output);
		var profile = play.Profile("Alice");
		Assert.Equal(125 - 50 - 30, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal(10 - 3, profile.GetProperty("PCurrency").GetInt32());
		Assert.Equal(3, profile.GetProperty("vars").GetProperty("tab_diamonds_powerups").GetInt32());
	}

	[Fact]
	public void CostsArePaidOnlyWhenHeldElseTheCurrencyStoreOpens()
	{
		var play = new Play();
		// With no coins yet, the first quest hint buy opens the currency store instead of paying.
		// Later, task0skip on the gallery quest pays 3 diamonds and removes its own button.
		string output = Run(play, "click store\nwait 1\nclick *obj_quest_hint/buyButton\nwait 1\ndump currency_store_window\nclick currency_store_window/close\nwait 1\n"
			+ "click shop/close\nwait 1\n" + ToHub + "click claim\nwait 2\nclick claim\nwait 2\nclick q_gallery\nwait 1\nclick task0skip\nwait 1\ndump quest_info\nclick close\nwait 1");
		Assert.Contains("A chest of coins", Dumps(output, "currency_store_window")[0]);
		Assert.DoesNotContain("task0skip", Dumps(output, "quest_info")[0]);
		var profile = play.Profile("Alice");
		Assert.Equal(0, Uses(profile, "obj_quest_hint"));
		Assert.Equal(10 - 3, profile.GetProperty("PCurrency").GetInt32());
		// The skipped task stays in activeQuests, marked purchased rather than removed.
		Assert.True(profile.GetProperty("activeQuests")[0].GetProperty("requirements")[0].GetProperty("purchased").GetBoolean());
	}

	[Fact]
	public void APromoOpensItsOfferCountsDownAndTakesThePlaceOfItsTier()
	{
		// promo2 is typed into the editor console, which is why this test runs with editor true.
		string output = Run(new Play(), "key ?\nkey c\nwait 1\ntype promo2\nsubmit\nwait 1\ndump promo_window\nclick close\nwait 1\ndump cashbar\nclick addCoins\nwait 1\n"
			+ "dump currency_store_window", editor: true);
		string offer = Dumps(output, "promo_window")[0];
		Assert.Contains("titleLabel label=\"Special offer!\"", offer);
		Assert.Contains("quantityLabel label=\"120\"", offer);
		// The regex accepts 00:00 to 01:59, so the countdown is only checked to be running, not
		// its exact second.
		Assert.Matches("timerText label=\"0[01]:[0-9][0-9]\"", Dumps(output, "cashbar")[0]);
		string store = Dumps(output, "currency_store_window")[0];
		Assert.Contains("_diamondPromo2", store);
		// The promo's entry replaces diamonds_100 in the currency store.
		Assert.DoesNotContain("diamonds_100", store);
	}

	[Fact]
	public void EachPowerupKindIsUsedFromTheBarOrRefusedWithAThought()
	{
		var play = new Play();
		// The chest grants the powerups, and each is clicked in the bar; the full dump catches the
		// particle on obj_key before ToHub shows the episode rewards.
		string output = Run(play, "click chest\nwait 2\nclick *obj_spyglass_hint\nwait 1\ndump thought\nclick *obj_compass_hint\nwait 1\nclick *obj_radar_hint\nwait 1\n"
			+ "click *obj_skip\nwait 1\nclick *obj_double_coins\nwait 1\nclick *obj_quest_hint\nframes 2\ndump\n" + ToHub + "dump episode_rewards");
		Assert.Contains("label=\"That only works in a hidden-object search.\"", Dumps(output, "thought")[0]);
		Assert.Contains("(Particle) obj_key", output);
		// Double coins makes the episode pay x200 where it otherwise pays x100.
		Assert.Contains("quantityLabel label=\"x200\"", Dumps(output, "episode_rewards")[0]);
		var profile = play.Profile("Alice");
		Assert.Equal(200, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal(1, Uses(profile, "obj_compass_hint"));
		// Refused powerups keep at least one use, while the skip, double coins and quest hint are
		// used down to 0.
		Assert.True(Uses(profile, "obj_spyglass_hint") >= 1 && Uses(profile, "obj_radar_hint") >= 1);
		foreach (string used in new[] { "obj_skip", "obj_double_coins", "obj_quest_hint" }) Assert.Equal(0, Uses(profile, used));
		Assert.Equal(1, Uses(profile, "mat_stone"));
	}

	[Fact]
	public void FinishingAnEpisodeOpensTheExhibitItLeadsTo()
	{
		var play = new Play();
		string output = Run(play, "click collections\nwait 1\ndump collections_window\nclick close\nwait 1\n" + Hub + "click collections\nwait 1\ndump collections_window");
		string[] window = Dumps(output, "collections_window");
		Assert.Contains("titleLabel label=\"Exhibits\"", window[0]);
		Assert.Contains("nameLabel label=\"The Clockwork Exhibit\"", window[0]);
		// Before the hub the exhibit shows level 0; after Hub finishes episode_0 it shows level 1.
		Assert.Contains("quantityLabel label=\"level 0\"", window[0]);
		Assert.Contains("quantityLabel label=\"level 1\"", window[1]);
		Assert.Equal(1, play.Profile("Alice").GetProperty("collections").GetProperty("exhibit_1")[0].GetInt32());
	}

	[Fact]
	public void WithoutTheSocialNetworkTheFriendsBarAndInboxAskToConnect()
	{
		string output = Run(new Play(), Hub + "dump inventory\nclick addFriendsButton\nwait 1\ndump upsell_facebook\nclick connect\nwait 1\n"
			+ "click inboxButton\nwait 1\nclick close\nwait 1\ndump inbox_window\nclick cancel\nwait 1\ndump inbox_window\n"
			+ "click inbox_window/closeButton\nwait 1\nclick inboxButton\nwait 1\nclick close\nwait 1\ndump inbox_window");
		string bar = Dumps(output, "inventory")[0];
		Assert.Contains("FriendsTab", bar);
		// Without a connection the friends tab takes the inventory tab's place, and connect only
		// logs a login attempt.
		Assert.DoesNotContain("InventoryTab", bar);
		Assert.Contains("connect", Dumps(output, "upsell_facebook")[0]);
		Assert.Contains("logging in to facebook", output);
		string[] inbox = Dumps(output, "inbox_window");
		Assert.Contains("headerLabel label=\"No new messages.\"", inbox[0]);
		Assert.Contains("description label=\"Invite your friends to play!\"", inbox[0]);
		// After cancel, the dumped inbox no longer shows the invite description.
		Assert.DoesNotContain("description", inbox[1]);
		// Opened again, the inbox lists its invite row once.
		Assert.Single(Regex.Matches(inbox[2], "Invite your friends to play!"));
	}

	[Fact]
	public void QuittingSavesAndContinueRestoresProfileItemsVariablesScenesAndQuests()
	{
		var play = new Play();
		Run(play, "click chest\nwait 2\nclick obj_key\nwait 3\n" + Hub + "click obj_lantern\nwait 3");
		// Read between runs, so it holds the save written as the first run ended.
		string saved = File.ReadAllText(Path.Combine(play.Save, "Alice.sav"));
		// A second run on the same save folder, entered through Continue.
		string output = play.Run("wait 6\nclick Continue\nwait 5\ndump MainScene\ndump coinsText\nclick q_gallery\nwait 1\ndump quest_info");
		// The lantern taken in the first run is still hidden after the reload.
		Assert.Contains("texture=lantern hidden", Dumps(output, "MainScene")[0]);
		Assert.Contains("coinsText label=\"125\"", output);
		Assert.Contains("label label=\"Find the lantern 1/1\"", Dumps(output, "quest_info")[0]);
		var before = JsonDocument.Parse(saved).RootElement;
		var after = play.Profile("Alice");
		foreach (string key in new[] { "vars", "items", "itemUses", "NCurrency", "PCurrency", "sceneStates", "episodes", "quests", "activeQuests", "collections", "lastScene" })
			Assert.Equal(before.GetProperty(key).GetRawText(), after.GetProperty(key).GetRawText());
	}

	[Fact]
	public void TheQueueOpensOneWindowAtATime()
	{
		string output = Run(new Play(), ToHub + "dump episode_rewards\ndump quest_complete_window\nclick claim\nwait 2\ndump episode_rewards\ndump quest_complete_window");
		// Each window is dumped twice but printed only once, since only the open one prints: the
		// episode rewards first, then, after its claim, the quest window.
		Assert.Single(Dumps(output, "quest_complete_window"));
		Assert.Single(Dumps(output, "episode_rewards"));
		Assert.True(output.IndexOf("\nepisode_rewards\n") < output.IndexOf("\nquest_complete_window\n"));
	}

	[Fact]
	public void MusicSoundsAndAmbienceFollowTheScriptsAndTheVolumes()
	{
		string output = Run(new Play(), "click optionsToggle\nwait 1\nclick settings\nwait 1\nclick MusicSlider\nclick SoundFXSlider\nclick Close\nwait 3\ndump Sound Manager\n"
			+ "sendmessage \"Game Manager\" OnApplicationPause true\nframes 1\ndump Ambient Sources\nsendmessage \"Game Manager\" OnApplicationPause false\nframes 1\ndump Ambient Sources\nwait 1\n"
			+ Hub + "click gramophone\nframes 2\ndump Sound Manager\nclick gramophone_stop\nwait 2\ndump Sound Manager");
		string[] sound = Dumps(output, "Sound Manager");
		Assert.Contains("Music Sources playing=mus_ep0 volume=0.3", sound[0]);
		// The tutorial's own ambience pauses with the game and plays again after; the episode's end fades it out.
		Assert.Contains("Ambient Sources playing=amb_room", sound[0]);
		// Only the two direct dumps start a line, since the Ambient Sources inside a Sound Manager
		// dump is indented; the list is paused (false) then resumed (true).
		Assert.Equal(new[] { false, true }, Regex.Matches(output, "^Ambient Sources.*", RegexOptions.Multiline).Select(m => m.Value.Contains("playing=amb_room")));
		Assert.Contains("Sound Sources playing=ui_gramophone volume=0.3", sound[1]);
		// The hub's ambience and music replace the tutorial's once Hub has run.
		Assert.Contains("Ambient Sources playing=amb_hub", sound[1]);
		Assert.Contains("Music Sources playing=mus_hub volume=0.3", sound[1]);
		Assert.DoesNotContain("ui_gramophone", sound[2]);
		// Stopping the gramophone and the two-second wait leave neither its sound nor the hub
		// ambience playing.
		Assert.DoesNotContain("amb_hub", sound[2]);
	}

	[Fact]
	public void LabelsShowTheLanguageFileTexts()
	{
		string output = Run(new Play(), "click store\nwait 1\ndump shop");
		string shop = Dumps(output, "shop")[0];
		Assert.Contains("nameLabel label=\"Quest Hint\"", shop);
		Assert.Contains("costLabel label=\"50 coins\"", shop);
		Assert.Contains("costLabel label=\"2 diamonds\"", shop);
		// The language file supplies the units in the cost labels and the page text.
		Assert.Contains("pageLabel label=\"Page 1 of 1\"", shop);
	}

	[Fact]
	public void FunnelStepsAreRecordedOnceEachInTheAnalyticsFile()
	{
		var play = new Play();
		string output = Run(play, Hub + "click mapButton\nwait 1\nclick gallery\nwait 4\nclick mapButton\nwait 1\nclick hub\nwait 4");
		// The game keeps each step it has sent as a key of analytics.txt in the save folder; a step sent twice would throw.
		var steps = JsonDocument.Parse(File.ReadAllText(Path.Combine(play.Save, "analytics.txt"))).RootElement;
		// EnumerateObject keeps the file's order, and going to the gallery and back to the hub
		// adds no second hub_reached.
		Assert.Equal(new[] { "newPlayer", "hub_reached" }, steps.EnumerateObject().Select(s => s.Name));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void PausingShowsTheSaveScreenSilencesTheGramophoneAndSchedulesTheReminders()
	{
		string output = Run(new Play(), Hub + "click gramophone\nwait 1\nsendmessage \"Game Manager\" OnApplicationPause true\nwait 1\ndump save_screen\ndump Sound Sources\n"
			+ "sendmessage \"Game Manager\" OnApplicationPause false\nframes 1\ndump Sound Sources\nwait 1\ndump save_screen");
		// Only the dump taken while paused prints a save_screen line; a second after resuming it
		// is gone.
		Assert.Single(Regex.Matches(output, "^save_screen", RegexOptions.Multiline));
		// 7 and 30 days, the levelled exhibit's fill time and the next episode.
		Assert.Equal(4, Regex.Matches(output, "Local Notifications are not supported on this platform").Count);
		// As with ambience, only the direct dumps start a line: the gramophone sound stops on
		// pause and resumes after.
		Assert.Equal(new[] { false, true }, Regex.Matches(output, "^Sound Sources.*", RegexOptions.Multiline).Select(m => m.Value.Contains("playing=ui_gramophone")));
	}
}
