/*
 * Keeps game-side analytics state. It guards against starting a session twice. It records funnel
 * steps in a file so each one is logged to the GoogleAnalyticsV3 instance only once per install.
 * It also does purchase bookkeeping, writing spend totals, tier counters, first-payment data and
 * payer flags into the current profile. Purchase context lives in static properties that other
 * code sets. PurchaseSuccessful reads the profile, EpisodeManager and the session count given by
 * SetTotalSessions. funnelStepEvent relies on the nested EventChecker, whose file-backed key list
 * must be loaded by HasKey before SetKey writes to it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Analytics
{
	// For purchases attempts
	public enum EPurchaseType
	{
		BUYCOINS,
		BUYDIAMONDS,
		BUYEPISODE,
	}
	
	public enum EPurchaseLocation
	{
		TOPBAR,
		HOB,
		HOBREPLAY,
		BLUEPRINT,
		MEMORY,
		QUEST,
		HINTMINISTORE,
		SHOPMATERIALS,
		SHOPENERGY,
		SHOPPOWERUPS,
		SHOPUPGRADES,
		PUZZLE,
		EXHIBITS,
		IFRAME,
		HOBPOWERUPS,
		UNKNOWN,
	}
	
	const double creationDateThreshold = 1391083200; //01/30/2014 @ 12:00am (UTC)
	public static string lastHintUsed = string.Empty;
	static EPurchaseType purchaseType;
	static EPurchaseLocation purchaseLocation;
	public static bool clickedPurchaseButton = false;
	
	static bool m_sessionStarted = false;
	static bool m_deltaStarted = false;
	/// <summary>
	/// Set only through SetTotalSessions, so it reads 0 until that is called, and a first payment
	/// made before then records 0 sessions.
	/// </summary>
	static long m_total_number_sessions;
	
	public static EPurchaseType PurchaseType
	{
		get { return purchaseType; }
		set { purchaseType = value; }
	}
	
	public static EPurchaseLocation PurchaseLocation
	{
		get { return purchaseLocation; }
		set { purchaseLocation = value; }
	}
	
	static bool SessionActive
	{
		get { return m_sessionStarted; }
	}
	
	public static bool DeltaDNAStarted
	{
		get { return m_deltaStarted; }
	}
	
	/// <summary>
	/// A coroutine that picks an environment key from the app ID and editor state, passes it on to
	/// be started, and then marks the session active.
	/// </summary>
	public static System.Collections.IEnumerator StartSession()
	{
		// The flag is set only at the end of this method, so once one call has finished, any later
		// call ends here at once.
		if (SessionActive)
			yield break;
		
		string DeltaEnvironmentKey = string.Empty;
		
		// The test app ID and any editor run share the first branch, the release app ID takes the
		// second, and every other ID falls through to the last key.
		if (Main.AppID == "psinttest" || Application.isEditor)
		{
			DeltaEnvironmentKey = "YOUR_DELTADNA_DEV_KEY";
		}
		else if (Main.AppID == "psintrelease")
		{
			DeltaEnvironmentKey = "YOUR_DELTADNA_DEV_KEY";
		}
		else
		{
			DeltaEnvironmentKey = "YOUR_DELTADNA_LIVE_KEY";
		}
		startDeltaDNA(DeltaEnvironmentKey);
		
		m_sessionStarted = true;		
	}
	
	static void startDeltaDNA(string DeltaEnvironmentKey)
	{

	}
	
	public static void AddUserEvent(bool isNewUser)
	{
		if (isNewUser)
		{

		}
	}
	
	public static void AddUserEvent(string gender, int friendCount, string country, string publisher, string site, string campaign, string adgroup, string ad, string keyword, bool isNewUser)
	{
		if (isNewUser)
			if (DeltaDNAStarted)
			{

			}		
	}
	
	public static void AddDeltaUserEvent()
	{
		if (DeltaDNAStarted)
		{

		}
	}
	
	public static void AddDeltaGameStartedEvent()
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static string GetUserLevel()
	{
    	// Drops the first eight characters of the last started episode ID and pads the rest to two
    	// digits, so "episode_3" gives "03" and the default "episode_0" gives "00"; an ID shorter
    	// than eight characters makes Substring throw.
    	return EpisodeManager.GetLastStartedEpisodeID().Substring(8).PadLeft(2, '0');
	}
	
	public static void AddErrorEvent(string message)
	{
		
	}
	
	
	public static void HobCompleteEvent(Puzzle currentPuzzle, Service_Loot.LootResult rewards, string dropID)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void HobRankUpEvent(Puzzle currentPuzzle, Service_Loot.LootResult rewards, int numberOfPlays)
	{
		if (DeltaDNAStarted)
		{
			
			
		}
	}
	
	public static void HobStartEvent(Puzzle currentPuzzle, Service_Loot.LootResult cost)
	{
		if (DeltaDNAStarted)
		{
			
			
		}
	}
	
	public static void QuestCompleteEvent(QuestData quest, Service_Loot.LootResult rewards)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void QuestStartEvent(QuestData quest)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void QuestSkipEvent(string questID, string questTaskName, Service_Loot.LootResult cost)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void EpisodeCompleteEvent(EpisodeData episode, Service_Loot.LootResult rewards)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void EpisodeStartEvent(EpisodeData episode, Service_Loot.LootResult cost)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void ItemUsedEvent(InventoryItem item, string context)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void ItemCollectEvent(Service_Loot.LootResult rewards, string rewardName,string exhibitID)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void UpgradeExhibitEvent(Collection exhibit, Service_Loot.LootResult cost, Service_Loot.LootResult reward, string type)
	{
		if (DeltaDNAStarted)
		{			
			
		}
	}
	
	public static void PuzzleStartEvent(string puzzleID)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void PuzzleSkippedEvent(string puzzleID, Service_Loot.LootResult cost)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void PuzzleCompleteEvent(string puzzleID)
	{
		if (DeltaDNAStarted)
		{
			
		}
	}
	
	public static void ItemPurchasedEvent(InventoryItem item, Service_Loot.LootResult cost, Service_Loot.LootResult reward)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void uiInteractionEvent(string UIName, string UIAction, string UIType, string UILocation)
	{	
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void shopOpenedEvent(string shopName, string shopID, string shopType)
	{
		if (!DeltaDNAStarted)
			return;		
	}
	
	/// <summary>
	/// Logs a step at most once per stepID across runs, because the key is written to the
	/// EventChecker file the first time it is seen.
	/// </summary>
	public static void funnelStepEvent(string stepID, int stepValue, string category = "FTUE")
	{
		// HasKey must run before SetKey because it lazily loads the key list. The key is stored
		// before logging, so if no GoogleAnalyticsV3 instance exists yet the step is still marked
		// and is never logged later.
		if (!EventChecker.HasKey(stepID))
			EventChecker.SetKey(stepID);
		else
			return;
		
		if (GoogleAnalyticsV3.instance != null)
		{
			GoogleAnalyticsV3.instance.LogEvent(category, "funnelStep", stepID, stepValue);
		}
	}
	
	public static void optionEvent(string option, string action)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void helpEvent(string helpSection)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void inviteSentEvent(string[] recipients, string requestID)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void inviteReceivedEvent(string sender, string requestID)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void giftSentEvent(string recipient, Service_Loot.LootResult gift, string giftName)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void giftReceivedEvent(string sender, Service_Loot.LootResult gift, string giftName, bool accepted)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void messageSentEvent(string[] recipients, string giftName, string requestID)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void messageReceivedEvent(string sender, string giftName, string requestID)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void attributionEvent(Dictionary<string, object> parameters)
	{
		if (!DeltaDNAStarted)
			return;
	}
	
	public static void SetArea(string area)
	{
		
	}

	
	/// <summary>
	/// The purchaseType parameter hides the static field of the same name, so every comparison
	/// below uses the argument, and the static value changes only through the PurchaseType
	/// assignments in the three type branches.
	/// </summary>
	public static void PurchaseSuccessful(EPurchaseType purchaseType, EPurchaseLocation purchaseLocation, Inventory.PremiumPurchase premiumPurchase)
	{
		myProfileManager.currentProfile.UserObject["isPaid"] = true;
		
		myProfileManager.currentProfile.setVar("promo2", 0);
		
		// Example: credits 10 and conversion 0.25 give value 2.5 and cents 250, while the dollar
		// totals further down add (int)value, which is 2.
		float value = premiumPurchase.credits * premiumPurchase.conversion;
		int cents = (int) (value * 100);
		
		
        
        int currentIntUsdCents = myProfileManager.currentProfile.getVar("total_usd_in_cents");
		currentIntUsdCents = currentIntUsdCents + cents;
		myProfileManager.currentProfile.setVar("total_usd_in_cents", currentIntUsdCents);		
		
		myProfileManager.currentProfile.incrementVar("tab_area_spend", cents);
		
		// Today's lifetime value is kept in cents. The stored object is parsed through ToString,
		// so it works whether it was saved as an int or as a string.
		if (myProfileManager.currentProfile.todaysInfo.ContainsKey("ltv"))
		{
			int tempLTV = GCTools.stringToInt(myProfileManager.currentProfile.todaysInfo["ltv"].ToString());
			myProfileManager.currentProfile.todaysInfo["ltv"] = cents + tempLTV;
		}
		else
		{
			myProfileManager.currentProfile.todaysInfo["ltv"] = cents;
		}
		
		
		// Each known tier string bumps one payment counter; a tier not listed here bumps none.
		switch (premiumPurchase.tier)
		{
		case "1":
			// Tier "1" purchases whose id contains "_key" are not counted in this tier counter.
			if (!premiumPurchase.id.Contains("_key"))
				myProfileManager.currentProfile.incrementVar("tab_num_payments_99",1);
			break;
		case "2":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_199",1);
			break;
		case "5":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_499",1);
			break;
		case "10":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_999",1);
			break;
		case "20":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_1999",1);
			break;
		case "30":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_2999",1);
			break;
		case "50":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_4999",1);
			break;
		case "60":
			myProfileManager.currentProfile.incrementVar("tab_num_payments_9999",1);
			break;

		}
		
		
		#region Close Window Event
		// Every purchase except an episode purchase reports the currency store closing after the
		// purchase.
		if (purchaseType != Analytics.EPurchaseType.BUYEPISODE)
		{ 
			uiInteractionEvent("PremiumStore", "closeAfterPurchase", "Gui_CurrencyStoreWindow", string.Empty);
		}
		
		#endregion
		
		
		
		#region FTUE Conversion Data
		
		// The first_time_payment flag is 0 only before the first payment; writing any nonzero
		// value makes this branch run once per profile.
		if (myProfileManager.currentProfile.getVar("first_time_payment") == 0)
		{
			myProfileManager.currentProfile.setVar("first_time_payment",42);
			// Conversion properties capture whole calendar days since profile creation, the stored
			// session count, and the current episode with its started or completed suffix.
			myProfileManager.currentProfile.setUserProperty("tab_conversion_calendardays", GetCalendarDays().ToString());
			myProfileManager.currentProfile.setUserProperty("tab_conversion_sessions", GetTotalSessions().ToString());
			myProfileManager.currentProfile.setUserProperty("conversion_memory", GetCurrentMemory());
			
			// Coin and diamond purchases record "nothing" as the conversion item; only episode
			// purchases record the purchase id.
			if (purchaseType != Analytics.EPurchaseType.BUYEPISODE)
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", "nothing");
			else
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", premiumPurchase.id);
			
			// Find out if this first payment was 99tier
			if (premiumPurchase.tier == "1")
				myProfileManager.currentProfile.setVar("first_payment_was_99tier", 1);
		}
		else
		{
			// Mark that they cannot get the welcome back promo for 99 cent again!
			if (myProfileManager.currentProfile.getVar("first_payment_was_99tier") == 1)
				myProfileManager.currentProfile.setVar("first_payment_was_99tier", 2);
		}
		#endregion FTUE conversion data
		
		
		// Only BUYDIAMONDS, BUYCOINS and BUYEPISODE reach a branch; any other value skips straight
		// to the shared totals below.
		if (purchaseType == EPurchaseType.BUYDIAMONDS)
		{
			PurchaseType = EPurchaseType.BUYDIAMONDS;
			
			int currentTotalDiamonds = myProfileManager.currentProfile.getVar("total_diamonds_purchased");
			currentTotalDiamonds = currentTotalDiamonds + premiumPurchase.totalQuantity;
			myProfileManager.currentProfile.setVar("total_diamonds_purchased", currentTotalDiamonds);
			
			int currentDiamondsAsDollars = myProfileManager.currentProfile.getVar("total_diamonds_as_dollars");
			// The dollar amount is truncated, so a 2.5 purchase adds 2 and a purchase under 1 adds
			// 0.
			currentDiamondsAsDollars = currentDiamondsAsDollars + ((int) value);
			myProfileManager.currentProfile.setVar("total_diamonds_as_dollars", currentDiamondsAsDollars);
		
			// Whether in the middle of a story or not record dimond purchase to compare to coins
			if (EpisodeManager.IsPlayerWithinEpisode)
			{
				int currentEpisodeDiamondPurchases = myProfileManager.currentProfile.getVar("episode_diamonds_purchased");
				currentEpisodeDiamondPurchases += premiumPurchase.totalQuantity;
				myProfileManager.currentProfile.setVar("episode_diamonds_purchased", currentEpisodeDiamondPurchases);
			}
		}
		else if (purchaseType == EPurchaseType.BUYCOINS)
		{
			PurchaseType = EPurchaseType.BUYCOINS;
			int currentTotalCoins = myProfileManager.currentProfile.getVar("total_coins_purchased");
			currentTotalCoins = currentTotalCoins + premiumPurchase.totalQuantity;
			myProfileManager.currentProfile.setVar("total_coins_purchased", currentTotalCoins);
			
			int currentCoinsAsDollars = myProfileManager.currentProfile.getVar("total_coins_as_dollars");
			currentCoinsAsDollars = currentCoinsAsDollars + ((int) value);
			myProfileManager.currentProfile.setVar("total_coins_as_dollars", currentCoinsAsDollars);
			
			// Whether in the middle of a story or not record dimond purchase to compare to coins.
			if (EpisodeManager.IsPlayerWithinEpisode)
			{
				int currentEpisodeCoinPurchases = myProfileManager.currentProfile.getVar("episode_coins_purchased");
				currentEpisodeCoinPurchases += premiumPurchase.totalQuantity;
				myProfileManager.currentProfile.setVar("episode_coins_purchased", currentEpisodeCoinPurchases);
			}
			
		}
		else if (purchaseType == EPurchaseType.BUYEPISODE)
		{
			PurchaseType = EPurchaseType.BUYEPISODE;
			myProfileManager.currentProfile.incrementVar("tab_memory_payment",1);
		}
		
		// The payment count and total dollars spent are updated for every purchase type, after the
		// type-specific totals.
		int numberOfPurchases = myProfileManager.currentProfile.getVar("number_of_payments");
        myProfileManager.currentProfile.setVar("number_of_payments", numberOfPurchases + 1);
		
		int totalDollarsSpent = myProfileManager.currentProfile.getVar("total_dollars_spent");
		totalDollarsSpent = totalDollarsSpent + (int) value;
        myProfileManager.currentProfile.setVar("total_dollars_spent", totalDollarsSpent);
		// Each payer flag moves from 0 to 1 once and is never reset here. For example, a running
		// total of 2 sets the entry and semi-engaged flags but not mini VIP (10) or VIP (30).
		if (myProfileManager.currentProfile.getVar("payers_entry") == 0 && totalDollarsSpent > 0)
			myProfileManager.currentProfile.setVar("payers_entry", 1);
		if (myProfileManager.currentProfile.getVar("payers_semi_engaged") == 0 && totalDollarsSpent >= 2)
			myProfileManager.currentProfile.setVar("payers_semi_engaged", 1);
		if (myProfileManager.currentProfile.getVar("payers_mini_VIP") == 0 && totalDollarsSpent >= 10)
			myProfileManager.currentProfile.setVar("payers_mini_VIP", 1);
		if (myProfileManager.currentProfile.getVar("payers_VIP") == 0 && totalDollarsSpent >= 30)
			myProfileManager.currentProfile.setVar("payers_VIP", 1);
	}
	
	
	public static void PurchaseClose()
	{
		
	}


	public static void SetTotalSessions(long t)
	{
		m_total_number_sessions = t;
	}
	
	/// <summary>
	/// TimeSpan.Days counts whole days only, so 1 day and 23 hours gives 1; the result is returned
	/// as a float.
	/// </summary>
	public static float GetCalendarDays()
	{
		return Main.ServerTimestamp.Subtract(myProfileManager.currentProfile.createdOn).Days;
	}
	
	public static long GetTotalSessions()
	{
		return m_total_number_sessions;
	}
	
	/// <summary>
	/// The stored value is compared as lowercased text, so both a bool true (ToString gives "True")
	/// and the string "true" count as paid.
	/// </summary>
	public static bool IsPaid()
	{
		if (myProfileManager.currentProfile.UserObject.ContainsKey("isPaid") &&
			myProfileManager.currentProfile.UserObject["isPaid"] != null &&
			!string.IsNullOrEmpty(myProfileManager.currentProfile.UserObject["isPaid"].ToString()) &&
			myProfileManager.currentProfile.UserObject["isPaid"].ToString().ToLower() == "true")
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Appends "E" when the last started episode is completed and "S" otherwise, so "episode_2"
	/// becomes "episode_2S" while it is in progress.
	/// </summary>
	public static string GetCurrentMemory() 
	{
		EpisodeData lastStartedMemory = EpisodeManager.GetEpisodeData(EpisodeManager.GetLastStartedEpisodeID());
		if (lastStartedMemory.Completed)
			return lastStartedMemory.ID + "E"; //Completed
		else
			return lastStartedMemory.ID + "S"; //Started
	}
	
	/// <summary>
	/// Joins the parts with ":" and lowercases the result, so ("Shop","Open") gives "shop:open" and
	/// no parts give an empty string.
	/// </summary>
	public static string BuildEventString(params string[] parameters)
	{
		string delimitter = ":";		
	
		string sb = string.Empty;
		for(int i = 0; i < parameters.Length; i++)
		{
			sb += parameters[i];
			if(i != parameters.Length - 1)
			{
				sb += delimitter;
			}
		}
		return sb.ToLower();
	}
	
	/// <summary>
	/// A persisted set of analytics keys, kept as a JSON dictionary and loaded only once per run.
	/// </summary>
	public class EventChecker
	{	
		static Dictionary<string, object> keyList = null;
		/// <summary>
		/// The path is fixed when the class is first used, under Unity's persistent data folder, so
		/// keys survive app restarts.
		/// </summary>
		static string path = Application.persistentDataPath + "/analytics.txt";
		public static bool HasKey(string keyname)
		{
			// A missing or empty file starts an empty dictionary; otherwise the file's JSON is
			// deserialized into the dictionary.
			if (keyList == null)
			{
				if(GCTools.FileExists(path))
				{
					string serializedData =  GCTools.loadFile(path);
					if(!string.IsNullOrEmpty(serializedData))
					{
						keyList = HSMiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
					}
					else
					{
						keyList = new Dictionary<string, object>();
					}
				}
				else
					keyList = new Dictionary<string, object>();
			}
			return keyList.ContainsKey(keyname);
		}
		
		public static void SetKey(string keyname)
		{
			// Dictionary.Add throws on a key that already exists, so callers check HasKey first.
			// The whole dictionary is rewritten to the file on every call.
			keyList.Add(keyname, true);
			GCTools.saveFile(path, HSMiniJSON.Json.Serialize(keyList));
		}
	}
}
