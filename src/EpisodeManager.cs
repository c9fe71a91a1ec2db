/*
 * Loads every episode from the episodes XML into a static list, in file order, the first time an
 * instance is constructed. Static queries then search that list by ID. Most lookups first cut a
 * scene path back to its episode ID, so "episode_2/scene_4" becomes "episode_2". Completion flags
 * live on the shared EpisodeData objects, and prerequisite and progress checks are built from
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EpisodeManager
{
	/// <summary>
	/// Stays null until an EpisodeManager is constructed and the XML loads; the static queries
	/// below iterate it directly.
	/// </summary>
	static List<EpisodeData> episodes = null;
	public static bool IsPlayerWithinEpisode = false;
	
	public EpisodeManager()
	{
		if (episodes == null)
		{
			Initialize();
		}
	}
	
	static void Initialize()
	{
		XmlFile doc = new XmlFile("data/xml/episodes");
		// When the file does not load, the list is left as it was and a warning is logged.
		if (doc.status)
		{
			episodes = new List<EpisodeData>();
			GCXmlNode container = doc.root;
			foreach (GCXmlNode episode in container.children)
			{
				episodes.Add(new EpisodeData(episode));
			}
		}
		else
			Debug.LogWarning("Episodes not found!");
	}
	
	public static void Reset()
	{
		episodes.Clear();
		Initialize();
	}
		
	/// <summary>
	/// Returns false for null or empty names before trimming; the other lookups do not check for
	/// null.
	/// </summary>
	public static bool IsEpisode(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				return true;
			}
		}
		return false;
	}
	
	public static int GetCost(string name)
	{
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				return item.Cost;
			}
		}
		// Returns -1 when no episode matches, so callers can tell an unknown ID from a real cost.
		return -1;
	}
	
	static public void SetComplete(string name)
	{
		SetComplete(name,false);
	}
	
	static public void SetComplete(string name, bool dropLoot)
	{
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				// Only the first match is updated. The episode ID is handed to the rewards window
				// service only when loot is requested and the episode has a drop.
				item.Completed = true;
				
				if (!string.IsNullOrEmpty(item.Drop) && dropLoot)
				{
					Service_EpisodeRewardsWindow rwService = Service.get<Service_EpisodeRewardsWindow>();
					if(rwService != null)
						rwService.EpisodeID = item.ID;
				}
				break;
			}
		}
		return;
	}
	
	public static bool IsComplete(string name)
	{
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				return item.Completed;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns 1 when the episode can start, 0 when it is locked or its prerequisites are unmet,
	/// and -1 for an unknown ID. A profile var _tester of 1 or more bypasses both checks.
	/// </summary>
	public static int CanBegin(string name)
	{
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				if (myProfileManager.currentProfile.getVar("_tester") >= 1)
				{
					return 1;
				}
				
				if (item.Locked)
				{
					return 0;
				}
				
				if (!PrereqsMet(name))
				{
					return 0;
				}
				
				return 1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// An unknown episode counts as having its prerequisites met, because only found episodes are
	/// checked.
	/// </summary>
	public static bool PrereqsMet(string name)
	{
		EpisodeData episode = GetEpisodeData(name);
		if (episode != null)
		{
			foreach (string prereq in episode.prereqs)
			{
				if (!IsComplete(prereq))
					return false;
			}
		}
		return true;
	}
	
	public static bool HasBeenStarted(string name)
	{
		if (!IsEpisode(name))
			return false;
		
		// Compares the name as given, before any trimming, against the profile's last episode; a
		// completed episode also counts as started.
		if (myProfileManager.currentProfile.lastEpisode == name)
			return true;
		
		if (IsComplete(name))
			return true;
		
		return false;
	}
	
	public static bool HasKeyBeenPurchased(string name)
	{
		// Looks up an inventory item named after the episode plus "_key", and treats a quantity
		// above zero as purchased.
		InventoryItem key = myProfileManager.currentProfile.getItem(name + "_key");
		if (key != null && key.Quantity > 0)
		{
			Debug.Log("Key purchased!");
			return true;
		}
		return false;
	}
	
	
	public static EpisodeData GetEpisodeData(string name)
	{
		// fix episodeID is it's a scene (does not accept response)
		if (name.Contains("/"))
		{
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach (EpisodeData item in episodes)
		{
			if (item.ID == name)
			{
				return item;
			}
		}
		return null;
	}
	
	public static List<EpisodeData> GetCompletedEpisodes()
	{
		List<EpisodeData> completed = new List<EpisodeData>();
		foreach(EpisodeData item in episodes)
		{			
			if (item.Completed)
			{
				completed.Add(item);
			}
		}
		return completed;
	}
	
	/// <summary>
	/// Returns the first episode in file order that is not completed, or an empty string when all
	/// are complete.
	/// </summary>
	public static string GetNextEpisodeID() // we just lost the game, get our working episode back
	{
		foreach (EpisodeData item in episodes)
		{			
			if (!item.Completed)
			{
				return item.ID;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the first episode the profile can play, or an empty string when none can be played.
	/// </summary>
	public static string GetAvailableEpisodeID() // we just lost the game, get our working episode back
	{
		foreach (EpisodeData item in episodes)
		{			
			if (myProfileManager.currentProfile.CanPlayEpisode(item.ID))
			{
				return item.ID;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Walks the episodes in file order and stops at the first one not started. With episodes A
	/// started, B started and C not started, this returns B even if a later one was started.
	/// </summary>
	public static string GetLastStartedEpisodeID()
	{
		string lastStarted = "episode_0";
		foreach (EpisodeData item in episodes)
		{
			if (HasBeenStarted(item.ID))
			{
				lastStarted = item.ID;
			}
			else
				break;
		}		
		return lastStarted;
	}
}
