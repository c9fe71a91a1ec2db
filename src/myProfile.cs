/*
 * Holds one player's progress in memory and converts it to and from the dictionary kept in
 * UserObject. LoadCurrentProfile must run before almost anything else, because it creates the
 * inventory, puzzles, objectives and scene states that most other members use, and then applies
 * the saved statuses to them. SaveProfile walks the same objects and overwrites every key it owns
 * in UserObject, leaving unknown keys in place. The read, text, table and list helpers turn every
 * missing or mistyped key into a default, so an empty dictionary loads as a fresh player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HSMiniJSON;
using UnityEngine;

/// <summary>
/// The player's progress. While playing it lives in the members below; SaveProfile writes it into
/// UserObject, which Main.SetSaveData stores as MobileFilePath + ProfileName + ".sav", and
/// LoadCurrentProfile reads it back from such a dictionary.
/// </summary>
public class myProfile
{
	/// <summary>
	/// Ends in a slash so callers can append the file name directly.
	/// </summary>
	public static string MobileFilePath
	{
		get { return Application.persistentDataPath + "/"; }
	}

	/// <summary>
	/// Becomes the very dictionary handed to LoadCurrentProfile, not a copy, and is refreshed from
	/// the fields only by SaveProfile.
	/// </summary>
	public Dictionary<string, object> UserObject = new Dictionary<string, object>();
	public DateTime createdOn = DateTime.Now;
	/// <summary>
	/// Kept on load only when the saved todaysDate is today; otherwise the field keeps its current
	/// contents.
	/// </summary>
	public Dictionary<string, object> todaysInfo = new Dictionary<string, object>();
	public List<object> pendingOrders = new List<object>();

	public bool IsLoaded;
	public bool IsLoading;

	public Inventory inventory;
	public PuzzleSet puzzles;
	public Service_Objectives objectives;
	private SaveData sceneStates;

	public string lastScene = string.Empty;
	public string lastEpisode = string.Empty;
	/// <summary>
	/// Read by the exit-episode window; when empty, leaving goes to Constants.FIRST_SCENE_ID.
	/// </summary>
	public string lastExplorationScene = string.Empty;
	public string scene = string.Empty;

	private Dictionary<string, int> vars = new Dictionary<string, int>();
	private Dictionary<string, string> userProperties = new Dictionary<string, string>();
	private Dictionary<string, int> highScores = new Dictionary<string, int>();

	/// <summary>
	/// Unsigned balances; the spend methods refuse amounts above the balance, so subtraction never
	/// goes below zero.
	/// </summary>
	private ulong m_ncurrency;
	private ulong m_pcurrency;
	public Action<ulong, ulong> onNCurrencyChanged;
	public Action<ulong, ulong> onPCurrencyChanged;
	private Inventory.CurrencyData localCurrency;
	/// <summary>
	/// MinValue means no boost; saved as ticks and compared with Main.ServerTimestamp.
	/// </summary>
	private DateTime doubleCoinExpiry = DateTime.MinValue;

	public int Stars;
	public int RankStarOffset;
	/// <summary>
	/// Precomputed rolls, indexed by LootCounter, whose setter swaps in a new list when the index
	/// runs past the end.
	/// </summary>
	public List<int> LootRolls = new List<int>();
	private int m_lootCounter;

	public Inventory.PremiumPurchase currentPromo;
	public bool TutorialMode;
	public string Default_portrait = string.Empty;
	public bool MusicOn = true;
	public bool SoundEffectsOn = true;
	/// <summary>
	/// Neither saved nor loaded, so it always starts at Constants.SYSTEM_VOLUME_MAX.
	/// </summary>
	public float volumeMax = Constants.SYSTEM_VOLUME_MAX;
	public float volumeMusic = Constants.SYSTEM_VOLUME_MUSIC;
	public float volumeEffects = Constants.SYSTEM_VOLUME_EFFECTS;
	public float volumeVoices = Constants.SYSTEM_VOLUME_VOICES;
	public bool volumeMute = Constants.SYSTEM_VOLUME_MUTE;

	/// <summary>
	/// Not written by SaveProfile or read by LoadCurrentProfile.
	/// </summary>
	public Dictionary<string, NeighbourItem> neighbours = new Dictionary<string, NeighbourItem>();

	#region Loading and saving
	public Dictionary<string, object> ChooseProfile()
	{
		return GetMobileProfile();
	}

	/// <summary>
	/// The saved profile of ProfileName, or an empty one (a new player) when it has no save file.
	/// </summary>
	public Dictionary<string, object> GetMobileProfile()
	{
		// For ProfileName "player1" this is persistentDataPath + "/player1.sav".
		string path = MobileFilePath + myProfileManager.ProfileName + ".sav";
		Dictionary<string, object> data = null;
		if (GCTools.FileExists(path))
			data = Json.Deserialize(GCTools.loadFile(path)) as Dictionary<string, object>;
		return data != null ? data : new Dictionary<string, object>();
	}

	/// <summary>
	/// Builds the inventory, puzzles and objectives from their XML, then lays the saved state over
	/// them. A .sav holds createdOn in seconds since 1970; in UserObject it is creationDate text.
	/// </summary>
	public void LoadCurrentProfile(Dictionary<string, object> profileInfo)
	{
		// Cleared only at the end, so an exception partway through leaves IsLoading true and
		// IsLoaded false.
		IsLoading = true;
		// Later saves write into this same object the caller passed in.
		UserObject = profileInfo;
		if (read("createdOn") != null)
		{
			// Seconds since the 1970 epoch as a double: 86400 gives one day after the epoch.
			createdOn = new DateTime(1970, 1, 1).AddSeconds(Convert.ToDouble(read("createdOn")));
			// The old key is dropped, so the next save carries only creationDate.
			UserObject.Remove("createdOn");
		}
		else if (read("creationDate") != null)
			createdOn = DateTime.Parse(read("creationDate").ToString());
		else
			createdOn = Main.ServerTimestamp;
		// Written in the round-trip "s" pattern (year-month-dayThour:minute:second), which
		// DateTime.Parse reads back on the next load.
		UserObject["creationDate"] = createdOn.ToString("s");

		foreach (KeyValuePair<string, object> v in table("vars"))
			vars[v.Key] = Convert.ToInt32(v.Value);
		foreach (KeyValuePair<string, object> v in table("userProperties"))
			userProperties[v.Key] = v.Value.ToString();
		foreach (KeyValuePair<string, object> v in table("highScores"))
			highScores[v.Key] = Convert.ToInt32(v.Value);
		lastScene = text("lastScene");
		lastEpisode = text("lastEpisode");
		lastExplorationScene = text("lastExplorationScene");
		scene = text("scene");
		// Missing balances default to 0; a negative saved value makes Convert.ToUInt64 throw.
		m_ncurrency = Convert.ToUInt64(read("NCurrency", 0));
		m_pcurrency = Convert.ToUInt64(read("PCurrency", 0));
		Stars = Convert.ToInt32(read("stars", 0));
		RankStarOffset = Convert.ToInt32(read("rankStarOffset", 0));
		// Ticks; the default 0 gives DateTime.MinValue, which reads as no boost.
		doubleCoinExpiry = new DateTime(Convert.ToInt64(read("doubleCoinExpiry", 0L)));
		foreach (object roll in list("lootRolls"))
			LootRolls.Add(Convert.ToInt32(roll));
		// Set through the property after LootRolls is filled, so the length check sees the saved
		// list: an empty list with counter 0 is replaced by a fresh roll list.
		LootCounter = Convert.ToInt32(read("lootCounter", 0));
		// The saved list object itself, or a new empty list.
		pendingOrders = list("pendingOrders");
		// Both sides are today's midnight in ticks; on a later day the saved todaysInfo is
		// ignored.
		if (Convert.ToInt64(read("todaysDate", 0L)) == DateTime.Today.Ticks)
			todaysInfo = table("todaysInfo");
		TutorialMode = Convert.ToBoolean(read("tutorialMode", false));
		Default_portrait = text("defaultPortrait");
		MusicOn = Convert.ToBoolean(read("musicOn", true));
		SoundEffectsOn = Convert.ToBoolean(read("soundEffectsOn", true));
		// The current field values serve as defaults, so missing keys keep the Constants values.
		volumeMusic = Convert.ToSingle(read("volumeMusic", volumeMusic));
		volumeEffects = Convert.ToSingle(read("volumeEffects", volumeEffects));
		volumeVoices = Convert.ToSingle(read("volumeVoices", volumeVoices));
		volumeMute = Convert.ToBoolean(read("volumeMute", volumeMute));

		// Fresh objects on every load; the saved data below is applied over their defaults.
		inventory = new Inventory();
		puzzles = new PuzzleSet();
		objectives = new Service_Objectives();
		objectives.initalize();
		sceneStates = new SaveData(this);

		Dictionary<string, object> items = table("items");
		Dictionary<string, object> uses = table("itemUses");
		// itemUses[name] holds the quantity, items[name] the ItemStatus number, and items[name +
		// "_count"] an InventoryCache count; a missing key leaves that part at its default.
		foreach (InventoryItem item in inventory.items)
		{
			if (uses.ContainsKey(item.name))
				item.Quantity = Convert.ToInt32(uses[item.name]);
			if (item is InventoryCache && items.ContainsKey(item.name + "_count"))
				((InventoryCache)item).count = Convert.ToInt32(items[item.name + "_count"]);
			if (items.ContainsKey(item.name))
				inventory.SortItemFromServer(item, (ItemStatus)Convert.ToInt32(items[item.name]));
		}
		Dictionary<string, int> status = numbers(table("puzzles"));
		puzzles.applyRawData(ref status);
		Dictionary<string, object> scores = table("puzzleScores");
		foreach (Puzzle p in puzzles.puzzles)
		{
			// Each entry is [ranking, score, cumulative score], in the order SaveProfile writes
			// it; a missing or non-list entry skips the puzzle.
			List<object> s = scores.ContainsKey(p.id) ? scores[p.id] as List<object> : null;
			if (s == null)
				continue;
			p.SetRanking((short)Convert.ToInt32(s[0]));
			// Cleared after SetRanking, so the flag is false for every loaded puzzle whatever
			// SetRanking did.
			p.IsNewlyMaxRank = false;
			p.InitializeScore(Convert.ToInt64(s[1]));
			p.InitializeCumulativeScore(Convert.ToInt64(s[2]));
		}
		// Objectives come after the items, whose statuses switch their objectives on and off.
		Dictionary<string, int> objectiveStates = numbers(table("objectives"));
		objectives.addData(ref objectiveStates);
		sceneStates.ApplyStateData(table("sceneStates"));
		// Static managers are reset and then refilled from this save's episode and quest lists.
		EpisodeManager.Reset();
		foreach (object e in list("episodes"))
			EpisodeManager.SetComplete(e.ToString());
		QuestManager.Reset();
		QuestManager.InitializeCompleteFromServer(list("quests"));
		QuestManager.InitializeActiveFromServer(list("activeQuests"));
		Dictionary<string, object> exhibits = table("collections");
		foreach (Collection c in Collection.collections)
		{
			// Each entry is [level, last collection ticks]; an exhibit absent from the save gets
			// level 0 and the current server time.
			List<object> s = exhibits.ContainsKey(c.ID) ? exhibits[c.ID] as List<object> : null;
			c.Level = s != null ? Convert.ToInt32(s[0]) : 0;
			c.lastCollectionTime = s != null ? new DateTime(Convert.ToInt64(s[1])) : Main.ServerTimestamp;
		}
		IsLoading = false;
		IsLoaded = true;
	}

	/// <summary>
	/// Writes the whole state into UserObject and has Main save it to disk, unless saving has been
	/// switched off (Main.SavingEnabled).
	/// </summary>
	public void SaveProfile()
	{
		// With saving off nothing is written, not even UserObject, which keeps the values of the
		// last load or save.
		if (!Main.SavingEnabled)
			return;
		Dictionary<string, int> items = new Dictionary<string, int>();
		Dictionary<string, int> uses = new Dictionary<string, int>();
		foreach (InventoryItem item in inventory.items)
		{
			// Each item adds its own keys to items through getRawData, while quantities go under
			// itemUses by name; LoadCurrentProfile reads both back.
			item.getRawData(ref items);
			uses[item.name] = item.Quantity;
		}
		Dictionary<string, int> status = new Dictionary<string, int>();
		puzzles.getRawData(ref status);
		Dictionary<string, object> scores = new Dictionary<string, object>();
		foreach (Puzzle p in puzzles.puzzles)
			scores[p.id] = new List<object>(new object[] { p.Ranking, p.Score, p.CumulativeScore });
		Dictionary<string, int> objectiveStates = new Dictionary<string, int>();
		objectives.getData(ref objectiveStates);
		Dictionary<string, object> exhibits = new Dictionary<string, object>();
		foreach (Collection c in Collection.collections)
			exhibits[c.ID] = new List<object>(new object[] { c.Level, c.lastCollectionTime.Ticks });

		// The live dictionaries and lists are stored, not copies, so these entries keep changing
		// with play until the next save.
		UserObject["vars"] = vars;
		UserObject["userProperties"] = userProperties;
		UserObject["highScores"] = highScores;
		UserObject["lastScene"] = lastScene;
		UserObject["lastEpisode"] = lastEpisode;
		UserObject["lastExplorationScene"] = lastExplorationScene;
		UserObject["scene"] = scene;
		// Stored as ulong; read back with Convert.ToUInt64.
		UserObject["NCurrency"] = m_ncurrency;
		UserObject["PCurrency"] = m_pcurrency;
		UserObject["stars"] = Stars;
		UserObject["rankStarOffset"] = RankStarOffset;
		UserObject["doubleCoinExpiry"] = doubleCoinExpiry.Ticks;
		UserObject["lootRolls"] = LootRolls;
		UserObject["lootCounter"] = LootCounter;
		UserObject["pendingOrders"] = pendingOrders;
		// Today's midnight in ticks, compared on load to decide whether todaysInfo still applies.
		UserObject["todaysDate"] = DateTime.Today.Ticks;
		UserObject["todaysInfo"] = todaysInfo;
		UserObject["tutorialMode"] = TutorialMode;
		UserObject["defaultPortrait"] = Default_portrait;
		UserObject["musicOn"] = MusicOn;
		UserObject["soundEffectsOn"] = SoundEffectsOn;
		UserObject["volumeMusic"] = volumeMusic;
		UserObject["volumeEffects"] = volumeEffects;
		UserObject["volumeVoices"] = volumeVoices;
		UserObject["volumeMute"] = volumeMute;
		UserObject["items"] = items;
		UserObject["itemUses"] = uses;
		UserObject["puzzles"] = status;
		UserObject["puzzleScores"] = scores;
		UserObject["objectives"] = objectiveStates;
		UserObject["sceneStates"] = sceneStates.GetStateData();
		UserObject["collections"] = exhibits;
		UserObject["episodes"] = EpisodeManager.GetCompletedEpisodes().ConvertAll<object>(delegate(EpisodeData e) { return e.ID; });
		UserObject["quests"] = QuestManager.GetCompletedQuests().ConvertAll<object>(delegate(QuestData q) { return q.ID; });
		// Only quests the server was told about and that are unfinished are stored as active, each
		// shaped by questState.
		UserObject["activeQuests"] = QuestManager.GetActiveQuests().FindAll(delegate(QuestData q) { return q.ServerNotifiedActive && !q.IsComplete; }).ConvertAll<object>(questState);
		Main.SetSaveData();
	}

	/// <summary>
	/// A begun quest as QuestManager.InitializeActiveFromServer reads it back: each task with what
	/// it still lacks, and whether it was bought.
	/// </summary>
	private static object questState(QuestData q)
	{
		List<object> tasks = new List<object>();
		foreach (QuestData.Task t in q.tasks)
		{
			Dictionary<string, object> task = new Dictionary<string, object>();
			task["type"] = t.TaskType;
			task["target"] = t.ActionTarget;
			// Stores what remains, not progress: a target of 10 with 4 done saves 6.
			task["quantity"] = t.TargetQuantity - t.CurrentQuantity;
			// The key is present only for purchased tasks and is never false.
			if (t.IsPurchased)
				task["purchased"] = true;
			tasks.Add(task);
		}
		Dictionary<string, object> state = new Dictionary<string, object>();
		state["questId"] = q.ID;
		state["requirements"] = tasks;
		return state;
	}

	public void DeleteSaveFile()
	{
		// Deleting a missing file raises no error in .NET; the fields in memory are untouched.
		File.Delete(MobileFilePath + myProfileManager.ProfileName + ".sav");
	}

	/// <summary>
	/// A missing key and a stored null both give null.
	/// </summary>
	private object read(string key)
	{
		object v;
		UserObject.TryGetValue(key, out v);
		return v;
	}

	/// <summary>
	/// A stored null also falls back to otherwise.
	/// </summary>
	private object read(string key, object otherwise)
	{
		object v = read(key);
		return v != null ? v : otherwise;
	}

	private string text(string key)
	{
		object v = read(key);
		return v != null ? v.ToString() : string.Empty;
	}

	/// <summary>
	/// A missing key or a value of another type gives a new empty dictionary, so loops over it do
	/// nothing.
	/// </summary>
	private Dictionary<string, object> table(string key)
	{
		Dictionary<string, object> t = read(key) as Dictionary<string, object>;
		return t != null ? t : new Dictionary<string, object>();
	}

	private List<object> list(string key)
	{
		List<object> l = read(key) as List<object>;
		return l != null ? l : new List<object>();
	}

	/// <summary>
	/// Each value goes through Convert.ToInt32; a non-numeric value throws and aborts the load.
	/// </summary>
	private static Dictionary<string, int> numbers(Dictionary<string, object> t)
	{
		Dictionary<string, int> n = new Dictionary<string, int>();
		foreach (KeyValuePair<string, object> v in t)
			n[v.Key] = Convert.ToInt32(v.Value);
		return n;
	}
	#endregion

	#region Game state
	public int getVar(string name)
	{
		int v;
		// An unknown name gives 0 and is not added to vars.
		vars.TryGetValue(name, out v);
		return v;
	}

	public void setVar(string name, int value)
	{
		vars[name] = value;
	}

	public void incrementVar(string name, int amount)
	{
		// Unset names start at 0: incrementVar("x", 3) on a new profile stores 3.
		setVar(name, getVar(name) + amount);
	}

	public string getUserProperty(string name)
	{
		string v;
		return userProperties.TryGetValue(name, out v) ? v : string.Empty;
	}

	/// <summary>
	/// Adds the value to the property's comma separated list; replaceUserProperty overwrites it.
	/// </summary>
	public void setUserProperty(string name, string value)
	{
		string old = getUserProperty(name);
		// An empty stored value counts as unset: "a" then "b" gives "a,b", and duplicates are
		// kept, so "a" twice gives "a,a".
		userProperties[name] = old == string.Empty ? value : old + "," + value;
	}

	public void replaceUserProperty(string name, string value)
	{
		userProperties[name] = value;
	}

	public InventoryItem getItem(string name)
	{
		return inventory.getItemByName(name);
	}

	public void saveSceneStateToMemory(ref Scene theScene)
	{
		sceneStates.saveScene(ref theScene);
	}

	public void loadSceneStateFromMemory(ref Scene theScene)
	{
		sceneStates.loadScene(ref theScene);
	}

	public Puzzle.Status getPuzzleStatus(string id)
	{
		return puzzles.getStatus(id);
	}

	public short getPuzzleRanking(string id)
	{
		return puzzles.getRanking(id);
	}

	public void SetNewHighScore(string id, int score)
	{
		// Keeps the maximum; scores at or below the stored one (0 when none) change nothing, so a
		// first score of 0 is not stored.
		if (score > GetHighScore(id))
			highScores[id] = score;
	}

	public int GetHighScore(string id)
	{
		int s;
		highScores.TryGetValue(id, out s);
		return s;
	}

	/// <summary>
	/// The neighbours and the player, who scores with the high score for the puzzle.
	/// </summary>
	public List<NeighbourItem> GetLeaderboardScores(string id, NeighbourItem.ScoreType type)
	{
		// A new list each call, holding the dictionary's own neighbour objects plus a new entry
		// for the player.
		List<NeighbourItem> list = new List<NeighbourItem>(neighbours.Values);
		NeighbourItem self = new NeighbourItem(Main.UserID, myProfileManager.ProfileName, null, GetHighScore(id));
		self.NeighbourType = NeighbourItem.ENeighbourType.SELF;
		// The player's level is Stars plus RankStarOffset.
		self.Level = Stars + RankStarOffset;
		list.Add(self);
		return list;
	}
	#endregion

	#region Economy
	public ulong NCurrency
	{
		get { return m_ncurrency; }
	}

	public ulong PCurrency
	{
		get { return m_pcurrency; }
	}

	public bool HasNCurrency(ulong amount)
	{
		return m_ncurrency >= amount;
	}

	public void GrantNCurrency(ulong amount, bool purchased)
	{
		// The purchased flag does not change the result.
		setNCurrency(m_ncurrency + amount);
	}

	public void GrantNCurrencyForHOB(ulong amount)
	{
		setNCurrency(m_ncurrency + amount);
	}

	public bool SpendNCurrency(ulong amount)
	{
		// Returns false and changes nothing when the balance is short: with 50 held, 80 fails;
		// with 80 held, 80 succeeds and leaves 0.
		if (!HasNCurrency(amount))
			return false;
		setNCurrency(m_ncurrency - amount);
		return true;
	}

	public void GrantPCurrency(ulong amount, bool purchased)
	{
		setPCurrency(m_pcurrency + amount);
	}

	public bool SpendPCurrency(ulong amount)
	{
		if (m_pcurrency < amount)
			return false;
		setPCurrency(m_pcurrency - amount);
		return true;
	}

	private void setNCurrency(ulong amount)
	{
		// Handlers receive (new, old): spending 30 from 100 calls them with (70, 100).
		ulong old = m_ncurrency;
		m_ncurrency = amount;
		if (onNCurrencyChanged != null)
			onNCurrencyChanged(amount, old);
	}

	private void setPCurrency(ulong amount)
	{
		ulong old = m_pcurrency;
		m_pcurrency = amount;
		if (onPCurrencyChanged != null)
			onPCurrencyChanged(amount, old);
	}

	public void SetLocalCurrency(float conversionRate, string currencyCode)
	{
		localCurrency = new Inventory.CurrencyData(conversionRate, currencyCode);
	}

	public bool DoubleCoinBoost
	{
		// Must be strictly later than server time, so at the exact expiry instant the boost is
		// already off.
		get { return doubleCoinExpiry > Main.ServerTimestamp; }
	}

	/// <summary>
	/// A boost bought while one runs adds its time to the end of the running one.
	/// </summary>
	public void ActivateDoubleCoinBoost(int seconds)
	{
		// With 600 seconds left, buying 3600 gives 4200 seconds from now; with no boost running,
		// it gives 3600 from server time.
		doubleCoinExpiry = (DoubleCoinBoost ? doubleCoinExpiry : Main.ServerTimestamp).AddSeconds(seconds);
	}

	public void AddPowerup(Powerup powerup)
	{
		inventory.AddPowerup(powerup);
	}

	public void AddMaterial(InventoryItem item)
	{
		inventory.AddMaterial(item);
	}

	public bool canUsePowerUp(string id)
	{
		InventoryItem item = getItem(id);
		return item != null && item.CanUsePowerup();
	}

	public void attemptPowerUpUse(string id)
	{
		getItem(id).UsePowerup();
	}

	public void addRankStars(int stars)
	{
		Stars += stars;
	}

	/// <summary>
	/// Once every roll of LootRolls is used, a fresh shuffle of 1 to 100 replaces it.
	/// </summary>
	public int LootCounter
	{
		get { return m_lootCounter; }
		set
		{
			m_lootCounter = value;
			// When the counter reaches the list length, for example 100 on 100 rolls,
			// Service_Loot.GenerateLootRoll supplies a new list and the counter restarts at 0; an
			// empty list is regenerated on any set.
			if (m_lootCounter >= LootRolls.Count)
			{
				LootRolls = Service_Loot.GenerateLootRoll();
				m_lootCounter = 0;
			}
		}
	}

	/// <summary>
	/// An episode may be played once it may begin and its exhibit has been levelled, or once it has
	/// been started.
	/// </summary>
	public bool CanPlayEpisode(string id)
	{
		EpisodeData ep = EpisodeManager.GetEpisodeData(id);
		// A missing episode, or one that CanBegin does not report as UNLOCKED, is never playable,
		// even if already started.
		if (ep == null || EpisodeManager.CanBegin(id) != EpisodeData.Status.UNLOCKED)
			return false;
		// Started episodes and those with no exhibit skip the exhibit check.
		if (EpisodeManager.HasBeenStarted(id) || string.IsNullOrEmpty(ep.ExhibitID))
			return true;
		Collection exhibit = Collection.GetCollection(ep.ExhibitID);
		// An exhibit ID that names no collection counts as not levelled.
		return exhibit != null && exhibit.Level > 0;
	}
	#endregion

	#region Social
	public NeighbourItem GetNeighbour(string id)
	{
		NeighbourItem n;
		neighbours.TryGetValue(id, out n);
		return n;
	}

	public List<string> GetExcludedNeighboursForGift()
	{
		List<string> ids = new List<string>();
		foreach (NeighbourItem n in neighbours.Values)
		{
			// Only neighbours who cannot receive a gift are listed; the list is empty when all
			// can.
			if (!n.CanGiftToFriend)
				ids.Add(n.ID);
		}
		return ids;
	}

	public ItemCollection GetCollection(string id)
	{
		return Collection.GetCollection(id);
	}
	#endregion
}
