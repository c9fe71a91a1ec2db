/*
 * Keeps a process-wide static list of quests read from the quests XML file and answers questions
 * about them by quest ID. The list is filled by the first constructed instance or by Reset. Server
 * data is then applied on top: completed IDs mark quests done, and active-quest records restore
 * begun state and per-task progress. Most queries and progress events first rebuild the active
 * set, which also rewrites each quest's IsActive flag, and then update or collect tasks of a given
 * type. Every ID lookup drops everything from the last slash onward, so "q1/step" and "q1" find
 * the same quest.
 */
using System;
using System.Collections.Generic;

public class QuestManager {

	#region Constructor/Reset
	/// <summary>
	/// Loading happens only while the shared list is null, so later instances reuse the quests
	/// already loaded and keep their state.
	/// </summary>
	public QuestManager() {
		if (quests == null)
			Initialize();
	}
	/// <summary>
	/// Discards all quest progress by clearing and reloading from the file, then recomputes
	/// IsActive for every quest; server state has to be applied again afterwards.
	/// </summary>
	public static void Reset() {
		quests.Clear();
		Initialize();
		InitializeActiveQuests();
	}
	#endregion

	/// <summary>
	/// Shared by every instance and static method; stays null until a load succeeds.
	/// </summary>
	static List<QuestData> quests = null;
	
	private static Dictionary<string, int> tasksAtEpisodeSort;
	private static Dictionary<string, int> tasksAtLocationHobSort;
	
	/// <summary>
	/// Reads the file and picks the list node whose type attribute is quests; the loop does not
	/// stop early, so if several match the last one wins. It then builds one QuestData per quest
	/// child, in file order.
	/// </summary>
	private static void Initialize() { // gets all quests
		// load from file
		XmlFile xmlf = new XmlFile("data/xml/quests");
		if (xmlf.status) {
			// A new list is assigned only after the file loaded, so a failed load leaves the
			// previous value in place.
			quests = new List<QuestData>();
			GCXmlNode xml = xmlf.root;
			
			GCXmlNode listNode = null;
			
			foreach (GCXmlNode listNodeCandidate in xml.getChildren("list")) {
				if (listNodeCandidate.getAttribute("type") == "quests") {
					listNode = listNodeCandidate;
				}	
			}
			
			if (listNode != null)  {
				foreach (GCXmlNode questNode in listNode.getChildren("quest")) {
					quests.Add(new QuestData(questNode));
				}
			}
			else {
				UnityEngine.Debug.LogWarning("Quest root node not found!");	
			}
		} 
		else {
			UnityEngine.Debug.LogWarning("Quests not found!");	
		}
	}
	
	#region Static server population
	
	/// <summary>
	/// Each entry is turned into an ID with ToString; entries naming no known quest are ignored.
	/// </summary>
	public static void InitializeCompleteFromServer(List<object> completedQuests) {
		foreach (object o in completedQuests) {
			QuestData qd = QuestManager.GetQuestData(o.ToString());
			if (qd != null) {
				qd.InitializeCompletedFromServer();	
			}	
		}
	}
	
	/**
	 * Used to initialize that the quest is complete solely in the client, and no server updates necessary.  
	 * Will be overwritten by checkpoint on boot up
	 */
	public static void InitializeCompleteFromServer(string quest) {
		// Unknown IDs are ignored, the same as in the list overload.
		QuestData qd = GetQuestData(quest);
		if (qd != null) {
			qd.InitializeCompletedFromServer();	
		}
	}
	
	/// <summary>
	/// Each entry must be a dictionary with a questId, and the quest is marked begun only when it
	/// also has a requirements key. Each requirement's type, lower-cased, picks which tasks get
	/// their saved progress restored. A requirement with a purchased key marks the matching tasks
	/// complete; the value of that key is not read. Finally, a quest whose tasks are all complete
	/// and which is not yet complete is handed to Service_Quests.
	/// </summary>
	public static void InitializeActiveFromServer(List<object> activeQuests) {
		foreach (object o in activeQuests) {
			Dictionary<string, object> dictQuest = o as Dictionary<string, object>;
			
			if (dictQuest != null && dictQuest.ContainsKey("questId")) {
				QuestData qd = QuestManager.GetQuestData(dictQuest["questId"].ToString());
				if (qd != null && dictQuest.ContainsKey("requirements")) {
					qd.InitializeBegunFromServer();
					
					List<object> tasks = dictQuest["requirements"] as List<object>;
					if (tasks != null) {
						foreach (object taskAsObject in tasks) {
							Dictionary<string, object> task = taskAsObject as Dictionary<string, object>;
							
							// it's a task!
							if (task.ContainsKey("type")) {
								// A missing target or quantity becomes an empty string. An empty
								// quantity then fails int.Parse below and is only logged, leaving
								// that task unchanged.
								string target = task.ContainsKey("target") ? task["target"].ToString() : string.Empty;
								string currentQuantity = task.ContainsKey("quantity") ? task["quantity"].ToString() : string.Empty;
								
								switch(task["type"].ToString().ToLower()) { // didn't use strict constants here cuz really u can change these target points easily.. do it in the .xml
									#region bunch of use cases
									// These types have no count restored here; they change state
									// only through the purchased branch below.
									case "episode_complete_task": {
											break;
									}
									case "item_possession_task": {
										break;
									}
									case "level_up_task": {
										break;
									}
									case "variable_check_task": {
										break;
									}
									case "upgrade_collection_task": {
											break;
									}
									case "item_collection_task": {
											// The server quantity is treated as what is still
											// left. With TargetQuantity 10 and quantity "3",
											// CurrentLevel becomes 7.
											foreach (QuestData.Task completedTask in qd.tasks) {
												if (completedTask is QuestData.ItemCollectionTask && (completedTask as QuestData.ItemCollectionTask).ItemID == target) {
													try {
														(completedTask as QuestData.ItemCollectionTask).CurrentLevel = completedTask.TargetQuantity - int.Parse(currentQuantity);
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in hob_mastery_task!!");
													}
												}
											}
											break;
									}
									case "hob_mastery_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												// The rank comes from the current profile rather
												// than from the server quantity, so the profile must
												// already be loaded.
												if (completedTask is QuestData.HobMasteryTask && (completedTask as QuestData.HobMasteryTask).HobID == target)  {
													(completedTask as QuestData.HobMasteryTask).CurrentRank = myProfileManager.currentProfile.getPuzzleRanking(target);
												}
											}
											break;
									}
									case "find_num_of_hob_items_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												if (completedTask is QuestData.FindNumOfHobItemsTask && (completedTask as QuestData.FindNumOfHobItemsTask).HobID == target)  {
													try {
														(completedTask as QuestData.FindNumOfHobItemsTask).CurrentLevel = completedTask.TargetQuantity - int.Parse(currentQuantity);
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in find_num_of_hob_items_task!!");
													}
												}
											}
											break;
									}										
									case "challenge_hobs_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												// Matches on type alone, so every challenge task in
												// this quest gets the same restored level; the gifts
												// and friends cases below work the same way.
												if (completedTask is QuestData.ChallengeHobsTask) {
													try {
														(completedTask as QuestData.ChallengeHobsTask).CurrentLevel = completedTask.TargetQuantity - int.Parse(currentQuantity);
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in challenge_hobs_task!!");
													}
												}
											}
											break;
									}
									case "leave_gifts_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												if (completedTask is QuestData.LeaveGiftsTask) {
													try {
														(completedTask as QuestData.LeaveGiftsTask).CurrentLevel = completedTask.TargetQuantity - int.Parse(currentQuantity);
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in leave_gifts_task!!");
													}
												}
											}
											break;
									}
									case "visit_friends_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												if (completedTask is QuestData.VisitFriendsTask)  {
													try {
														(completedTask as QuestData.VisitFriendsTask).CurrentLevel = completedTask.TargetQuantity - int.Parse(currentQuantity);
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in visit_friends_task!!");	
													}	
												}
											}
											break;
									}
									case "visit_hob_task": {
											foreach (QuestData.Task completedTask in qd.tasks) {
												// Visited becomes true only when the difference is
												// exactly 1. TargetQuantity 1 with quantity "0"
												// gives true, while quantity "1" gives false.
												if (completedTask is QuestData.VisitHobTask && completedTask.ActionTarget == target)  {
													try {
														(completedTask as QuestData.VisitHobTask).Visited = (completedTask.TargetQuantity - int.Parse(currentQuantity)) == 1; // dirty
													}
													catch {
														UnityEngine.Debug.Log("Can't turn " + currentQuantity + " into an 'int' in visit_hob_task!!");	
													}	
												}
											}
											break;
									}
									default: {
										break;
									}
									#endregion
								}
								
								// handle task complete if purchased
								if (task.ContainsKey("purchased")) {
									// Uses the same type names as the switch above, but here a
									// match completes the task outright, whatever progress was
									// just restored.
									switch(task["type"].ToString().ToLower()) { // didn't use strict constants here cuz really u can change these target points easily.. do it in the .xml
										#region bunch of quick iteration logics
										case "episode_complete_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.EpisodeCompleteTask && (completedTask as QuestData.EpisodeCompleteTask).TargetEpisode == target) {
														completedTask.SetTaskToComplete();
													}	
												}
												break;
										}
										case "item_possession_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.ItemPossessionTask && (completedTask as QuestData.ItemPossessionTask).ItemID == target) {
														completedTask.SetTaskToComplete();
													}	
												}
												break;
										}
										case "variable_check_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.VariableCheckTask && (completedTask as QuestData.VariableCheckTask).Variable == target) {
														completedTask.SetTaskToComplete();
													}	
												}
												break;
										}
										case "upgrade_collection_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.UpgradeCollectionTask && (completedTask as QuestData.UpgradeCollectionTask).CollectionID == target) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "item_collection_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.ItemCollectionTask && (completedTask as QuestData.ItemCollectionTask).ItemID == target) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "hob_mastery_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.HobMasteryTask && (completedTask as QuestData.HobMasteryTask).HobID == target) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "find_num_of_hob_items_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.FindNumOfHobItemsTask && (completedTask as QuestData.FindNumOfHobItemsTask).HobID == target) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										// Challenge, gifts, friends and hob-visit tasks are
										// matched by type only here, so every task of that type in
										// the quest is completed.
										case "challenge_hobs_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.ChallengeHobsTask) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "leave_gifts_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.LeaveGiftsTask) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "visit_friends_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.VisitFriendsTask) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										case "visit_hob_task": {
												foreach (QuestData.Task completedTask in qd.tasks) {
													if (completedTask is QuestData.VisitHobTask) {
														completedTask.SetTaskToComplete();
													}
												}
												break;
										}
										default: {
											break;
										}
									}
										#endregion
								}
							}
						}
					}
				}
				
				// check if we complete the quest by nature of this quest being initialized
				if (qd != null && CanComplete(qd.ID) && !qd.IsComplete) {
					// This check runs for every recognised quest, even one without a requirements
					// key, so quests whose tasks already report complete get queued as completed.
					Service.get<Service_Quests>().AddCompletedQuest(qd);
				}
			}
		}
		
	}
	#endregion
	
	#region Utilities
	/// <summary>
	/// Only the part before the last slash is compared: "a/b/c" is looked up as "a/b".
	/// </summary>
	public static bool IsQuest(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name)
				return true;
		}
		
		return false;
	}
	
	public static bool IsQuestByName(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name)
				return true;
		}
		
		return false;	
	}
	
	/// <summary>
	/// Stops at the first quest with the ID; an unknown ID changes nothing.
	/// </summary>
	public static void SetCompleteInClientOnly(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name) {
				qd.InitializeCompletedFromServer();
				break;
			}
		}
	}
	
	/// <summary>
	/// Same lookup as SetCompleteInClientOnly, but calls OfficiallyCompleteQuest instead of the
	/// client-only initializer.
	/// </summary>
	public static void SetCompleteAndNotifyServer(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name) {
				qd.OfficiallyCompleteQuest();
				break;
			}
		}
	}
	
	/// <summary>
	/// Unknown IDs report false. CanBegin and InitializeActiveQuests rely on this when checking
	/// prerequisites, so a prerequisite naming no quest always blocks.
	/// </summary>
	public static bool IsComplete(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name)
				return qd.IsComplete;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns a new list in file order, holding the shared QuestData objects.
	/// </summary>
	public static List<QuestData> GetCompletedQuests() {
		List<QuestData> questData = new List<QuestData>();
		
		foreach(QuestData qd in quests) {
			if (qd.IsComplete) {
				questData.Add(qd);
			}
		}
		
		return questData;
	}
	
	/// <summary>
	/// Returns false for an unknown or already-complete quest. Otherwise it returns true only when
	/// every task is complete, which holds trivially for a quest with no tasks.
	/// </summary>
	public static bool CanComplete(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
			
		foreach(QuestData qd in quests) {
			if (qd.ID == name) {
				if (qd.IsComplete)
					return false;
				
				foreach(QuestData.Task task in qd.tasks) {
					if (!task.IsComplete) {
						return false;
					}
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/**
	 * @method CanBegin 
	 * @param name QuestID to check
	 * @return int 
	 * 
	 * @description
	 * Returns -1 if the quest doesn't exist
	 * 			0 if the quest exists but you canot start the quest
	 * 			1 if the quest exists and you can begin now
	 */
	public static int CanBegin(string name) {
		// Unlike InitializeActiveQuests, this ignores completion and RunOnce, so a finished
		// run-once quest can still return 1.
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach(QuestData qd in quests) {
			if (qd.ID == name) {
				if (!qd.Available) 
					return 0;
				
				// checks prereqs
				foreach(string questName in qd.prereqs) {
					if (!IsComplete(questName)) 
						return 0;
				}
				
				return 1;
			}
		}

		return -1;
	}
	
	/// <summary>
	/// Returns the shared QuestData itself, so callers that change it change the manager's state;
	/// returns null when no quest matches.
	/// </summary>
	public static QuestData GetQuestData(string name) {
		if (name.Contains("/")) {
			name = name.Substring(0, name.LastIndexOf("/"));
		}
		
		foreach(QuestData qd in quests) {
			if (qd.ID == name)
				return qd;
		}
		
		return null;
	}
	
	/// <summary>
	/// Recomputes instead of caching, so the result and every IsActive flag reflect the current
	/// completion state.
	/// </summary>
	public static List<QuestData> GetActiveQuests() {
		return InitializeActiveQuests();
	}
	
	/// <summary>
	/// Writes IsActive on every quest, active or not. For example, an available quest whose one
	/// prerequisite is complete becomes active, unless it is itself complete and RunOnce.
	/// </summary>
	private static List<QuestData> InitializeActiveQuests() {
		List<QuestData> returnList = new List<QuestData>();
		
		foreach(QuestData qd in quests) {
			// Manual availability + prereqs + not complete (for runOnce quests) = active quest
			bool canBegin = qd.Available;
			
			// The loop keeps going after a failed prerequisite; one incomplete prerequisite is
			// enough to block the quest.
			foreach (string questName in qd.prereqs) {
				if (!IsComplete(questName)) {
					canBegin = false;
				}
			}
			
			if (qd.IsComplete && qd.RunOnce) {
				canBegin = false;
			}
			
			qd.IsActive = canBegin;	
			
			if (qd.IsActive)
				returnList.Add(qd);
		}
		
		return returnList;
	}
	
	/// <summary>
	/// Each active quest is begun first and then, if its tasks are already satisfied, queued as
	/// completed right away.
	/// </summary>
	public static void UnlockNewQuests() {
		List<QuestData> activeQuests = InitializeActiveQuests();	
		
		foreach(QuestData qd in activeQuests) {
			qd.OfficiallyBeginQuest();
			if (QuestManager.CanComplete(qd.ID)) {
				Service.get<Service_Quests>().AddCompletedQuest(qd);
			}
		}
	}
	
	/// <summary>
	/// Only quests active at call time make progress. The count i is added rather than assigned, so
	/// a negative i lowers the level.
	/// </summary>
	public static void AddHobCollectionItems(string hobID, int i) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.FindNumOfHobItemsTask && (task as QuestData.FindNumOfHobItemsTask).HobID == hobID) {
					(task as QuestData.FindNumOfHobItemsTask).CurrentLevel += i;					
				}
			}	
		}
	}
	
	public static void VisitedHob(string hobID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.VisitHobTask && (task as QuestData.VisitHobTask).HobID == hobID) {
					(task as QuestData.VisitHobTask).Visited = true;					
				}
			}	
		}
	}
	
	/// <summary>
	/// The profile rank is read once before the loop and assigned as an absolute value, not added.
	/// </summary>
	public static void RankedUpInHob(string hobID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		
		short rank = myProfileManager.currentProfile.getPuzzleRanking(hobID);
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.HobMasteryTask && (task as QuestData.HobMasteryTask).HobID == hobID) {
					(task as QuestData.HobMasteryTask).CurrentRank = rank;	
				}
			}
		}
	}
	
	public static void CollectedItem(string itemID) {
		CollectedItem(itemID, 1);
	}
	
	/// <summary>
	/// The item is looked up once and counted only if it is in hand, a material or purchasable. For
	/// example, quantity 2 raises each matching task in an active quest by 2.
	/// </summary>
	public static void CollectedItem(string itemID, int quantity) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		
		InventoryItem iItem = myProfileManager.currentProfile.getItem(itemID);
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.ItemCollectionTask && (task as QuestData.ItemCollectionTask).ItemID == itemID) {
					if (iItem.Status == ItemStatus.IN_HAND || iItem.IsMaterial || iItem.IsPurchaseable) {
						(task as QuestData.ItemCollectionTask).CurrentLevel += quantity;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Puts ~|~ between IDs: quests a and b give "a~|~b", a single quest gives its bare ID, and an
	/// empty list gives an empty string.
	/// </summary>
	public static string GetServerStringFromQuests(List<QuestData> questList) {
		string s = string.Empty;
		foreach (QuestData qd in questList) {
			if (s != string.Empty) {
				s += "~|~";
			}
			
			s += qd.ID;	
		}
		
		return s;
	}
	
	#endregion
	
	#region GetActive Quest by different completion types -- Returns a list of a all the complete quests that has a task that contains this id.
	/// <summary>
	/// Each method in this group rebuilds the active set and returns the active quests that have at
	/// least one qualifying task. Each quest appears at most once because of the Contains checks,
	/// and the order follows the active list.
	/// </summary>
	public static List<QuestData> GetEpisodeCompleteQuests(string episodeID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> episodeCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.EpisodeCompleteTask && (task as QuestData.EpisodeCompleteTask).TargetEpisode == episodeID && !episodeCompleteQuest.Contains(qd)) {
					episodeCompleteQuest.Add(qd);
				}
				if (task is QuestData.ItemCollectionTask && !episodeCompleteQuest.Contains(qd)) {
					episodeCompleteQuest.Add(qd);
				}
			}
		}
		
		return episodeCompleteQuest;
	}	
	
	public static List<QuestData> GetItemCollectionCompleteQuests(string itemID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> itemCollectionCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.ItemCollectionTask && (task as QuestData.ItemCollectionTask).ItemID == itemID && !itemCollectionCompleteQuest.Contains(qd)) {
					itemCollectionCompleteQuest.Add(qd);
				}
				
				if (task is QuestData.ItemPossessionTask && (task as QuestData.ItemPossessionTask).ItemID == itemID && !itemCollectionCompleteQuest.Contains(qd)) {
					itemCollectionCompleteQuest.Add(qd);
				}
			}
		}
		
		return itemCollectionCompleteQuest;
	}
	
	/// <summary>
	/// With no ID given, any item collection or item possession task qualifies.
	/// </summary>
	public static List<QuestData> GetItemCollectionCompleteQuests() {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> itemCollectionCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.ItemCollectionTask && !itemCollectionCompleteQuest.Contains(qd)) {
					itemCollectionCompleteQuest.Add(qd);
				}
				
				if (task is QuestData.ItemPossessionTask && !itemCollectionCompleteQuest.Contains(qd)) {
					itemCollectionCompleteQuest.Add(qd);
				}
			}
		}
		
		return itemCollectionCompleteQuest;
	}
	
	public static List<QuestData> GetHobMasteryCompleteQuests(string rhogID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> hobMasteryCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.HobMasteryTask && (task as QuestData.HobMasteryTask).HobID == rhogID && !hobMasteryCompleteQuest.Contains(qd)) {
					hobMasteryCompleteQuest.Add(qd);
				}
			}
		}
		
		return hobMasteryCompleteQuest;
	}
	
	public static List<QuestData> GetHobCompleteQuests(string rhogID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> hobCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.HobMasteryTask && (task as QuestData.HobMasteryTask).HobID == rhogID && !hobCompleteQuest.Contains(qd)) {
					hobCompleteQuest.Add(qd);
				}
				
				if (task is QuestData.FindNumOfHobItemsTask && (task as QuestData.FindNumOfHobItemsTask).HobID == rhogID && !hobCompleteQuest.Contains(qd)) {
					hobCompleteQuest.Add(qd);
				}
				
				if (task is QuestData.ItemCollectionTask && !hobCompleteQuest.Contains(qd)) {
					hobCompleteQuest.Add(qd);
				}
			}
		}
		
		return hobCompleteQuest;
	}
	
	public static List<QuestData> GetSetVariableCompleteQuests(string variableID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> setVariableCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.VariableCheckTask && (task as QuestData.VariableCheckTask).Variable == variableID && !setVariableCompleteQuest.Contains(qd)) {
					setVariableCompleteQuest.Add(qd);
				}
			}
		}
		
		return setVariableCompleteQuest;
	}
	
	/// <summary>
	/// Matches on HobID, whereas the server restore for visit tasks compares ActionTarget.
	/// </summary>
	public static List<QuestData> GetVisitHobCompleteQuests(string hobID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> visitHobCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.VisitHobTask && (task as QuestData.VisitHobTask).HobID == hobID && !visitHobCompleteQuest.Contains(qd)) {
					visitHobCompleteQuest.Add(qd);
				}
			}
		}
		
		return visitHobCompleteQuest;
	}
	
	public static List<QuestData> GetCollectionCompleteQuests(string collectionID) {
		List<QuestData> activeQuests = InitializeActiveQuests();
		List<QuestData> collectionCompleteQuest = new List<QuestData>();
		
		
		foreach (QuestData qd in activeQuests) {
			foreach (QuestData.Task task in qd.tasks) {
				if (task is QuestData.UpgradeCollectionTask && (task as QuestData.UpgradeCollectionTask).CollectionID == collectionID && !collectionCompleteQuest.Contains(qd)) {
					collectionCompleteQuest.Add(qd);
				}
				
				if (task is QuestData.ItemCollectionTask && !collectionCompleteQuest.Contains(qd)) {
					collectionCompleteQuest.Add(qd);
				}
			}
		}
		
		return collectionCompleteQuest;
	}
	#endregion
}
