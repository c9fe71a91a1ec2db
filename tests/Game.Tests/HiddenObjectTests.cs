using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The hidden-object rounds: the tutorial's targets play_hob (ranked rhog_demo) and play_free
// (unranked rhog_free, whose seven items are all listed every round and whose loot is 20 coins and a radar).
public class HiddenObjectTests
{
	const string FreeItems = "rh_cup rh_clock rh_feather rh_lamp rh_book rh_coin_1 rh_coin_2";
	const string DemoItems = "rh_cup rh_clock rh_feather rh_lamp rh_book rh_candle rh_bottle rh_hat rh_mirror rh_ring rh_bell rh_globe rh_coin_1 rh_coin_2 rh_coin_3";
	const string FreeRound = "click play_free\nwait 6\n";
	static readonly string FreeWon = FreeRound + Clicks(FreeItems, "") + "wait 8\n";
	static readonly string FreeDone = FreeWon + "click close\nwait 6\n";
	// The first episode's rewards (ten diamonds among them) claimed, then the hub's round.
	const string HubRound = MetaTests.Hub + "click search\nwait 6\n";

	// Clicks on each item; a pause between misses keeps them under the misclick penalty's count.
	static string Clicks(string items, string pause) => string.Concat(items.Split(' ').Select(i => "click " + i + "\n" + pause));

	static string Run(Play play, string script) => play.Run(string.Format(Play.NewGame, "Alice") + script);

	static string[] Dumps(string output, string name) => output.Split("\n" + name + "\n").Skip(1).ToArray();

	// The texts of the labels named so, in the order "dump NAME" showed them.
	static string[] Labels(string output, string name) => Regex.Matches(output, "^" + name + " label=\"([^\"]*)\"", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

	[Fact]
	public void TheRankedRoundAsksThroughItsWindowAndTheUnrankedOneStartsAtOnce()
	{
		string output = Run(new Play(), "click play_hob\nwait 2\ndump hob_ranked_confirm\nclick PlayWithCoins\nwait 2\ndump collections_window\nclick close\nwait 2\n"
			+ FreeRound + "dump hob_unranked_confirm\ndump rhog_bar");
		string window = Dumps(output, "hob_ranked_confirm")[0];
		Assert.Contains("hobTitle label=\"The Study Search\"", window);
		Assert.Contains("playCoinButtonLabel label=\"10\"", window);
		Assert.Contains("High score: 0", window);
		Assert.Contains("Exhibits", Dumps(output, "collections_window")[0]);
		Assert.Empty(Dumps(output, "hob_unranked_confirm"));
		Assert.Contains("itemsTotalLabel label=\"7\"", Dumps(output, "rhog_bar")[0]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ShortOfCoinsAgainTheRankedWindowOffersDiamondsAndThenTheDiamondStore()
	{
		string output = Run(new Play(), "click play_hob\nwait 2\nclick PlayWithCoins\nwait 2\nclick close\nwait 2\n"
			+ "click play_hob\nwait 2\nclick PlayWithCoins\nwait 2\ndump confirm_purchase\nclick confirm\nwait 2\ndump currency_store_window");
		string offer = Dumps(output, "confirm_purchase")[0];
		Assert.Contains("titleLabel label=\"10 coins\"", offer);
		Assert.Contains("Buy the missing coins for 1 diamonds?", offer);
		Assert.Contains("diamonds_100", Dumps(output, "currency_store_window")[0]);
	}

	[Fact]
	public void TheBarListsTheItemsAndEachClickFindsOne()
	{
		// Then the editor's cheat key r skips the round: only the items not yet found are found, and it ends.
		string output = new Play().Run(string.Format(Play.NewGame, "Alice") + FreeRound + "dump rhog_bar\nclick rh_cup\nclick rh_coin_1\ndump rhog_bar\n"
			+ "key ?\nkey r\nframes 1\ndump rhog_bar\nwait 8\ndump hob_unranked_complete", editor: true);
		string[] bar = Dumps(output, "rhog_bar");
		foreach (string name in new[] { "Cup", "Clock", "Feather", "Lamp", "Book", "Coins" }) Assert.Contains("label=\"" + name + "\"", bar[0]);
		Assert.Contains("itemsFoundLabel label=\"0\"", bar[0]);
		Assert.Contains("itemsFoundLabel label=\"1\"", bar[1]);
		Assert.Contains("label=\"Coin\"", bar[1]);
		Assert.Contains("scoreLabel label=\"", bar[1]);
		Assert.DoesNotContain("scoreLabel label=\"0\"", bar[1]);
		Assert.Contains("itemsFoundLabel label=\"6\"", bar[2]);
		Assert.Contains("itemsTotalLabel label=\"6\"", bar[2]);
		Assert.Single(Dumps(output, "hob_unranked_complete"));
	}

	[Fact]
	public void CombosRaiseTheScoreAndMisclicksDropThemAndBringThePenalty()
	{
		string miss = "clickat 240 460\n";
		string output = Run(new Play(), FreeRound + "click rh_cup\ndump scoreLabel\nclick rh_clock\ndump comboLabel\ndump scoreLabel\n" + miss + "dump comboLabel\n"
			+ miss + miss + miss + miss + "dump penaltyHelp\nclick rh_lamp\ndump itemsFoundLabel\nwait 5\ndump penaltyHelp\nclick rh_lamp\ndump itemsFoundLabel");
		string[] score = Labels(output, "scoreLabel");
		Assert.Equal("100", score[0]);
		Assert.True(int.Parse(score[1].Replace(",", "")) > 300, "the second find in a row scores its combo level and time bonus");
		Assert.Equal(new[] { "3", "2" }, Labels(output, "comboLabel"));
		Assert.Single(Dumps(output, "penaltyHelp"));
		Assert.Equal(new[] { "2", "3" }, Labels(output, "itemsFoundLabel"));
	}

	[Fact]
	public void TheHintMeterPointsAtAnItemAndPowerupsNeedStockElseTheShopOpens()
	{
		string output = Run(new Play(), FreeDone + FreeRound + "click radarButton\nwait 1\nclick comboButton\nwait 1\ndump hobshop\nclick hobshop/close\nwait 40\nclick hintButton\nframes 2\ndump");
		Assert.Equal(5, output.Split("RadarPing_Small_Prefab(Clone)").Length - 1);
		Assert.Contains("1_obj_radar_hint", Dumps(output, "hobshop")[0]);
		Assert.Contains("(Particle) rh_", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheNextHintPointsAtAnotherUnfoundItemThanTheLast()
	{
		// The book and the two-coin stack are left; between the hints a coin is found, so any unfound item may be hinted next.
		string output = Run(new Play(), FreeRound + Clicks("rh_cup rh_clock rh_feather rh_lamp", "") + "wait 60\nclick hintButton\nframes 2\ndump\n"
			+ "click rh_coin_2\nwait 60\nclick hintButton\nframes 2\ndump");
		string[] hinted = Regex.Matches(output, "^\\(Particle\\) (\\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(2, hinted.Length);
		Assert.NotEqual(hinted[0], hinted[1]);
	}

	[Fact]
	public void ComboAndBombPowerupsBoughtFromTheShopTheirButtonsOpenAreUsedByTheButtons()
	{
		// Two diamonds each. The combo boost keeps the combo through a misclick; the bomb finds one of the items left.
		static string BuyAndUse(string p) => $"click {p}Button\nwait 1\nclick *obj_{p}_hint/buyButton\nwait 1\nclick hobshop/close\nwait 1\nclick {p}Button\nwait 1\n";
		var play = new Play();
		string output = Run(play, HubRound + BuyAndUse("combo") + "click rh_cup\nclick rh_clock\nclickat 240 460\ndump comboLabel\nclick rh_coin_1\nclick rh_coin_2\ndump itemsFoundLabel\n" + BuyAndUse("bomb") + "dump itemsFoundLabel");
		Assert.Equal(new[] { "3" }, Labels(output, "comboLabel"));
		Assert.Equal(new[] { "3", "4" }, Labels(output, "itemsFoundLabel"));
		var profile = play.Profile("Alice");
		Assert.Equal(10 - 2 - 2, profile.GetProperty("PCurrency").GetInt32());
		foreach (string used in new[] { "obj_combo_hint", "obj_bomb_hint" }) Assert.Equal(0, profile.GetProperty("itemUses").GetProperty(used).GetInt32());
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheEndTalliesPaysTheLootKeepsTheHighScoreAndFeedsItsQuest()
	{
		// The hub's target search plays its copy of the round for the quest The Search (the hub has paid 125 coins by then);
		// the round's closing script goes back to the hub.
		var play = new Play();
		string output = Run(play, HubRound + Clicks(FreeItems, "") + "wait 8\ndump hob_tally\ndump hob_unranked_complete\nclick close\nwait 6\n"
			+ "dump MainScene\ndump quest_complete_window");
		string window = Dumps(output, "hob_unranked_complete")[0];
		Assert.Contains("itemNameLabel label=\"Radar\"", window);
		// The tally rolled its time and skill bonuses before the window came.
		Assert.Matches("skillLabel label=\"\\+[1-9]", Dumps(output, "hob_tally")[0]);
		Assert.Contains("hub/scene_hub", Dumps(output, "MainScene")[0]);
		string done = Dumps(output, "quest_complete_window")[0];
		Assert.Contains("nameLabel label=\"The Search\"", done);
		Assert.Contains("quantityLabel label=\"x25\"", done);
		var profile = play.Profile("Alice");
		Assert.True(profile.GetProperty("highScores").GetProperty("rhog_free").GetInt32() > 700);
		Assert.Equal(125 + 20, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal((int)Puzzle.Status.COMPLETED, profile.GetProperty("puzzles").GetProperty("rhog_free").GetInt32());
		var vars = profile.GetProperty("vars");
		Assert.Equal(1, vars.GetProperty("hob_rhog_free_completed").GetInt32());
		Assert.Equal(1, vars.GetProperty("total_hobs_completed").GetInt32());
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ARankedRoundSpendsCoinsRanksUpPaysTheStartRanksLootAndReplays()
	{
		var play = new Play();
		string output = Run(play, FreeDone + "click play_hob\nwait 2\nclick PlayWithCoins\nwait 6\ndump rhog_bar\n" + Clicks(DemoItems, "wait 0.8\n")
			+ "wait 10\ndump hob_ranked_complete\nclick replayButton\nwait 6\ndump rhog_bar");
		string window = Dumps(output, "hob_ranked_complete")[0];
		Assert.Contains("StarLabel label=\"+1\"", window);
		Assert.Contains("nameLabel label=\"You\"", window);
		// A round lists 6 entries plus one for each rank.
		Assert.Equal(new[] { 6, 7 }, Dumps(output, "rhog_bar").Select(bar => Regex.Matches(bar, "^    Label label=\"[^\"]+\"", RegexOptions.Multiline).Count));
		var profile = play.Profile("Alice");
		Assert.Equal(20 - 10 + 30 - 10, profile.GetProperty("NCurrency").GetInt32());
		Assert.Equal(0, profile.GetProperty("PCurrency").GetInt32());
		Assert.True(profile.GetProperty("highScores").GetProperty("rhog_demo").GetInt32() > 0);
		Assert.Equal(1, profile.GetProperty("vars").GetProperty("total_hob_stars").GetInt32());
		// The tally's filled star flies to the player's level.
		Assert.Equal(1, profile.GetProperty("stars").GetInt32());
		Assert.DoesNotContain("Exception", output);
	}
}
