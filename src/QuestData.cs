/*
 * Models one quest read from an XML node: its identity strings, flags, prerequisite IDs and a list
 * of task objects. Tasks are built by a factory switch keyed on each task's action_type. Each
 * nested Task subclass reads its own target and quantity and answers IsComplete, CurrentQuantity
 * and a pay-to-skip cost. Some of them poll the current profile, the episode manager or a
 * collection lookup; others use counters pushed in by UpdateTaskFromServer. OfficiallyBeginQuest
 * may start an opening conversation whose end callback opens the quest info window, and
 * OfficiallyCompleteQuest plays the ending conversation, bumps profile counters, unlocks further
 * quests and saves. A task may carry a TaskHelper, created by reflection from a nested class name,
 * that offers a shortcut such as a scene change, a puzzle entry, a shop page or an episode prompt.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The private fields start at their declared defaults and are only overwritten by XML children
/// that are present. A sparse node therefore yields a quest of type OTHER that is available and
/// run-once.
/// </summary>
public class QuestData
{
    /// <summary>
    /// Parsed from the exact upper-case text of the type child; any other text, including a
    /// lower-case spelling, maps to OTHER.
    /// </summary>
    public enum QuestType
    {
        PRIMARY,
        SECONDARY,
        PREMIUM,
        EVENT,
        OTHER
    }

    /// <summary>
    /// Stays OTHER when the XML has no type child; the parameterless constructor sets it to PRIMARY
    /// instead.
    /// </summary>
    private QuestType m_type = QuestType.OTHER;
    private string m_id;
    private string m_name;
    private string m_hintid;
    private string m_droptableid;
    private string m_description;
    /// <summary>
    /// Conversation ID played once by BeginConversation. The XML value "none" is stored as empty so
    /// the IsNullOrEmpty checks skip it, and the field stays null when the child is absent.
    /// </summary>
    private string m_startconversation;
    /// <summary>
    /// Set when the opening conversation is started; nothing in this class clears it, so the
    /// opening conversation runs at most once per QuestData instance.
    /// </summary>
    private bool m_convoviewed;
    /// <summary>
    /// Played by OfficiallyCompleteQuest when non-empty; "none" in XML is turned into empty, just
    /// like the start conversation.
    /// </summary>
    private string m_endconversation;
    private string m_imageID;
    /// <summary>
    /// OfficiallyBeginQuest does nothing at all while this is false.
    /// </summary>
    private bool m_available = true;
    /// <summary>
    /// Both the guard in OfficiallyCompleteQuest and the value of the quest-level IsComplete.
    /// InitializeCompletedFromServer can also set it without any side effects.
    /// </summary>
    private bool m_completed;
    /// <summary>
    /// Only read and written through IsActive; no method in this class changes it on its own.
    /// </summary>
    private bool m_active;
    /// <summary>
    /// Defaults to true and is only exposed through RunOnce; this class never reads it for its own
    /// logic.
    /// </summary>
    private bool m_runonce = true; 
    /// <summary>
    /// Marks the quest as begun. It is set by OfficiallyBeginQuest and by
    /// InitializeBegunFromServer, and once set, OfficiallyBeginQuest returns immediately.
    /// </summary>
    private bool m_servernotifiedactive;

    /// <summary>
    /// Quest IDs taken from the value attributes of prereq items inside list nodes of type prereq.
    /// Items without a value attribute are skipped. The list is only stored here, not evaluated.
    /// </summary>
    public List<string> prereqs = new List<string>();
    /// <summary>
    /// Filled in document order. A task node with an unrecognised or missing action_type is
    /// dropped, so this list can hold fewer entries than there are task nodes.
    /// </summary>
    public List<Task> tasks = new List<Task>();

    /// <summary>
    /// Builds a placeholder primary quest with fixed string IDs and one default Task whose pay type
    /// is NONE. Description and both conversation fields stay null.
    /// </summary>
    public QuestData()
    {
        m_type = QuestType.PRIMARY;
        m_id = "quest_default";
        m_name = "quest_default";
        m_hintid = "quest_default_hint";
        m_droptableid = "quest_secondary_1";
        m_imageID = "lily_1_0";
        tasks.Add(new Task());
    }

    /// <summary>
    /// A null node leaves every field at its declared default and both lists empty. Each scalar
    /// field reads the value attribute of a same-named child. When the child exists but lacks the
    /// attribute, the given fallback is stored instead, which is mostly "ERROR".
    /// </summary>
    public QuestData(GCXmlNode initNode)
    {
        if (null != initNode)
        {
            if (initNode.hasChild("type"))
            {
                string type = initNode.getChild("type").getAttribute("value", string.Empty);
                switch(type)
                {
                    case "PRIMARY":
                        m_type = QuestType.PRIMARY;
                        break;
                    case "SECONDARY":
                        m_type = QuestType.SECONDARY;
                        break;
                    case "PREMIUM":
                        m_type = QuestType.PREMIUM;
                        break;
                    case "EVENT":
                        m_type = QuestType.EVENT;
                        break;
                    default:
                        m_type = QuestType.OTHER;
                        break;
                }
            }

            if (initNode.hasChild("id"))
            {
                m_id = initNode.getChild("id").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("quest_name"))
            {
                m_name = initNode.getChild("quest_name").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("hint"))
            {
                m_hintid = initNode.getChild("hint").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("droptable_link_id"))
            {
                m_droptableid = initNode.getChild("droptable_link_id").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("description"))
            {
                m_description = initNode.getChild("description").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("starting_conversation"))
            {
                m_startconversation = initNode.getChild("starting_conversation").getAttribute("value", "ERROR");
                // "none" is the XML's way of saying no conversation; converting it to empty lets
                // BeginConversation treat it the same as an absent child.
                if (m_startconversation == "none")
                {
                    m_startconversation = string.Empty;
                }
            }
            if (initNode.hasChild("ending_conversation"))
            {
                m_endconversation = initNode.getChild("ending_conversation").getAttribute("value", "ERROR");
                if (m_endconversation == "none")
                {
                    m_endconversation = string.Empty;
                }
            }
            if (initNode.hasChild("available"))
            {
                // A present child without a value attribute falls back to "true", matching the
                // field's default.
                m_available = GCTools.stringToBool(initNode.getChild("available").getAttribute("value", "true"));
            }
            if (initNode.hasChild("run_once"))
            {
                m_runonce = GCTools.stringToBool(initNode.getChild("run_once").getAttribute("value", "true"));
            }
            if (initNode.hasChild("image"))
            {
                // A present image child without a value falls back to "black_pixel"; with no image
                // child the field stays null.
                m_imageID = initNode.getChild("image").getAttribute("value", "black_pixel");
            }

            // Several list children may appear, and each is tested against both types. Entries
            // append across lists, so two prereq lists are concatenated in document order.
            foreach (GCXmlNode list in initNode.getChildren("list"))
            {
                if (list.getAttribute("type") == "prereq")
                {
                    foreach (GCXmlNode item in list.getChildren("prereq"))
                    {
                        if (item.hasAttribute("value"))
                        {
                            prereqs.Add(item.getAttribute("value"));
                        }
                    }
                }

                if (list.getAttribute("type") == "task")
                {
                    foreach (GCXmlNode item in list.getChildren("task"))
                    {
                        // A task with no action_type child keeps the empty string, reaches the
                        // default branch and is discarded.
                        string tasktype = string.Empty;
                        if (item.hasChild("action_type"))
                        {
                            tasktype = item.getChild("action_type").getAttribute("value", string.Empty);
                        }

                        // Each case passes the same task node to a subclass constructor, which
                        // first runs the base Task constructor and then reads its own target and
                        // quantity.
                        Task tempTask = null;
                        switch (tasktype)
                        {
                            case "episode_complete_task":
                                tempTask = new EpisodeCompleteTask(item);
                                break;
                            case "item_collection_task":
                                tempTask = new ItemCollectionTask(item);
                                break;
                            case "item_possession_task":
                                tempTask = new ItemPossessionTask(item);
                                break;
                            case "hob_mastery_task":
                                tempTask = new HobMasteryTask(item);
                                break;
                            case "find_num_of_hob_items_task":
                                tempTask = new FindNumOfHobItemsTask(item);
                                break;
                            case "challenge_hobs_task":
                                tempTask = new ChallengeHobsTask(item);
                                break;
                            case "leave_gifts_task":
                                tempTask = new LeaveGiftsTask(item);
                                break;
                            case "visit_friends_task":
                                tempTask = new VisitFriendsTask(item);
                                break;
                            case "variable_check_task":
                                tempTask = new VariableCheckTask(item);
                                break;
                            case "visit_hob_task":
                                tempTask = new VisitHobTask(item);
                                break;
                            case "upgrade_collection_task":
                                tempTask = new UpgradeCollectionTask(item);
                                break;
                            default:
                                break;
                        }
                        // Only recognised task types reach the list; an unknown action_type leaves
                        // tempTask null and adds nothing.
                        if (tempTask != null)
                        {
                            tasks.Add(tempTask);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Base task: it reads the shared presentation fields, the skip cost and the optional helper
    /// from XML, and it defines the completion and quantity contract the subclasses override. On
    /// its own a task counts as complete only once IsPurchased is set.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Chosen from the skip_cost type attribute: "total" maps to STATIC, "cumulative" to
        /// SCALING, and anything else to NONE.
        /// </summary>
        public enum PayType
        {
            STATIC,   // Cost doesn't change after initial cost
            SCALING,  // Cost changes based on progress
            NONE      // Task can't be payed for (it's unique pay to skip cost are calculated elsewhere
        }
        /// <summary>
        /// When the XML has no skip_cost child, this keeps the enum's zero value, STATIC, while
        /// m_payAmount stays 0, so PayToSkipCost returns 0 rather than -1. Only the parameterless
        /// constructor sets NONE explicitly.
        /// </summary>
        protected PayType m_payType;
        protected int m_payAmount = 0;

        /// <summary>
        /// Set by SetTaskToComplete and by UpdateTaskFromServer when the server reports a purchase.
        /// Every IsComplete override returns true first when it is set, and nothing here resets it.
        /// </summary>
        public bool IsPurchased = false;

        protected string m_description;
        protected string m_imageid;

        protected bool m_complete;

        /// <summary>
        /// Empty in the base. Each subclass constructor writes its own action_type string after the
        /// base constructor has run.
        /// </summary>
        protected string m_tasktype = string.Empty;
        protected string m_actiontarget = string.Empty;
        /// <summary>
        /// Stays null unless the node has a helper child and reflection produced a TaskHelper.
        /// </summary>
        protected TaskHelper m_helper = null;
        protected string m_hintstring = string.Empty;

        /// <summary>
        /// Used only by QuestData's parameterless constructor; pay type NONE makes PayToSkipCost
        /// return -1.
        /// </summary>
        public Task()
        {
            m_description = "quest_default_task_description";
            m_imageid = "lily_1_0";
            m_hintstring = "quest_default_task_hint";
            m_payType = PayType.NONE;
        }

        /// <summary>
        /// Unlike QuestData's XML constructor, this one has no null check, so the caller must
        /// supply a node. The factory in QuestData passes the task node it is iterating.
        /// </summary>
        public Task(GCXmlNode initNode)
        {
            if (initNode.hasChild("description"))
            {
                m_description = initNode.getChild("description").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("image"))
            {
                m_imageid = initNode.getChild("image").getAttribute("value", "black_pixel");
            }
            if (initNode.hasChild("action_target"))
            {
                m_actiontarget = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("hint"))
            {
                m_hintstring = initNode.getChild("hint").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("skip_cost"))
            {
                // A skip_cost child without a type attribute yields "ERROR", which lands in the
                // NONE branch.
                string type = initNode.getChild("skip_cost").getAttribute("type", "ERROR");
                if (type == "total")
                {
                    m_payType = PayType.STATIC;
                }
                else if (type == "cumulative")
                {
                    m_payType = PayType.SCALING;
                }
                else
                {
                    m_payType = PayType.NONE;
                }

                // The quantity is read for every pay type and defaults to 1 when the attribute is
                // missing. Under NONE it is ignored by PayToSkipCost.
                m_payAmount = GCTools.stringToInt(initNode.getChild("skip_cost").getAttribute("quantity", "1"));
            }
            if (initNode.hasChild("helper"))
            {
                GCXmlNode helperNode = initNode.getChild("helper");
                // Builds the reflection name of a nested class, in the form Type.GetType uses for
                // nested types: helper_type "SceneHelper" gives "QuestData+SceneHelper". The class
                // needs a public parameterless constructor for Activator.CreateInstance.
                m_helper = System.Activator.CreateInstance(System.Type.GetType("QuestData+" + helperNode.getChild("helper_type").getAttribute("value"))) as TaskHelper;
                // The as-cast gives null when the created object is not a TaskHelper, so the
                // helper stays null and only a warning is logged.
                if (m_helper == null)
                {
                    Debug.LogWarning("Failed to create quest helper of class '" + helperNode.getChild("type").getAttribute("value") + "'.");
                }
                // initFromXmlNode receives the whole helper node, so that node must also carry
                // tooltip, target and parameters children.
                if (m_helper != null)
                {
                    m_helper.initFromXmlNode(helperNode);
                }
            }
        }

        /// <summary>
        /// Returns -1 to mean the task can't be skipped. STATIC returns the fixed amount, and
        /// SCALING multiplies it by the subclass's PayMultiplyer. Example: cumulative quantity 5 on
        /// an ItemCollectionTask with target 10 and current 3 gives 5 × 7 = 35; at current 10 the
        /// cost drops to 0.
        /// </summary>
        public int PayToSkipCost
        {
            get
            {
                if (m_payType == PayType.NONE)
                {
                    return -1;
                }
                else if (m_payType == PayType.STATIC)
                {
                    return m_payAmount;
                }
                else
                {
                    return m_payAmount * PayMultiplyer;
                }
            }
        }

        /// <summary>
        /// A base task returns 1 here, so a SCALING base task costs the same as a STATIC one.
        /// Counter-based subclasses return the amount still missing.
        /// </summary>
        public virtual int PayMultiplyer
        {
            get
            {
                return 1;
            }
        }

        public string TaskType
        {
            get
            {
                return m_tasktype;
            }
        }
        public string ActionTarget
        {
            get
            {
                return m_actiontarget;
            }
        }
        public string Description
        {
            get
            {
                return m_description;
            }
        }
        public string ImageID
        {
            get
            {
                return m_imageid;
            }
        }
        /// <summary>
        /// Only marks the task purchased, which every IsComplete override honours before its own
        /// check. Counter-based subclasses keep their counters, so their CurrentQuantity can still
        /// be below TargetQuantity.
        /// </summary>
        public void SetTaskToComplete()
        {
            IsPurchased = true;
        }
        public TaskHelper Helper
        {
            get
            {
                return m_helper;
            }
        }
        public string HintString
        {
            get
            {
                return m_hintstring;
            }
        }

        /// <summary>
        /// Overrides all start with the IsPurchased shortcut and then apply their own progress
        /// rule.
        /// </summary>
        public virtual bool IsComplete
        {
            get
            {
                return IsPurchased;
            }
        }
        /// <summary>
        /// The base reports 0 for both target and current. Subclasses return real counts, or 1 for
        /// yes-or-no tasks.
        /// </summary>
        public virtual int TargetQuantity
        {
            get
            {
                return 0;
            }
        }
        public virtual int CurrentQuantity
        {
            get
            {
                return 0;
            }
        }
    }
    
    // tell the player to find a specific item
    public class ItemCollectionTask : Task
    {
        /// <summary>
        /// Holds the same action_target text the base already stores in m_actiontarget;
        /// UpdateTaskFromServer matches against this copy.
        /// </summary>
        private string m_itemID = string.Empty;
        private int m_targetLevel;
        /// <summary>
        /// Changed only through CurrentLevel's setter, which UpdateTaskFromServer calls with the
        /// server's quantity.
        /// </summary>
        private int m_currentLevel;

        /// <summary>
        /// The base constructor runs first, so the shared fields and skip cost are set before the
        /// subclass fields. Without action_quantity the target stays 0, and the task is complete
        /// from the start because 0 &gt;= 0.
        /// </summary>
        public ItemCollectionTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "item_collection_task";

            if (initNode.hasChild("action_target"))
            {
                m_itemID = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public string ItemID
        {
            get
            {
                return m_itemID;
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return m_currentLevel;
            }
            // Acts as a ratchet: lower values are ignored and higher ones are capped at the
            // target. Example with target 10 and current 4: setting 2 keeps 4, and setting 12
            // stores 10.
            set
            {
                if (value >= m_currentLevel)
                {
                    m_currentLevel = value;
                }

                if (m_currentLevel > m_targetLevel)
                {
                    m_currentLevel = m_targetLevel;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // With the setter capping at the target, equality is the usual completion case.
                return CurrentLevel >= m_targetLevel;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return m_targetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                // Progress shown to callers; the Min is a second guard on top of the setter's cap.
                return System.Math.Min(CurrentLevel, m_targetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // The number of items still missing, floored at 0, which scales a cumulative skip
                // cost.
                return System.Math.Max(m_targetLevel - CurrentLevel, 0);
            }
        }
    }

    // tell the player to find a specific item
    public class ItemPossessionTask : Task
    {
        private string m_itemID = string.Empty;
        private int m_targetLevel;
        /// <summary>
        /// Cached from the current profile on the first lookup that finds the item. While the
        /// lookup returns null, it is repeated on every read; once cached, the same object is used
        /// on later reads.
        /// </summary>
        private InventoryItem inventoryItem;

        public ItemPossessionTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "item_possession_task";

            if (initNode.hasChild("action_target"))
            {
                m_itemID = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public string ItemID
        {
            get
            {
                return m_itemID;
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        /// <summary>
        /// Computed from the profile's inventory rather than stored, so it has no setter and
        /// UpdateTaskFromServer only marks purchases for this type.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                if (inventoryItem == null)
                {
                    inventoryItem = myProfileManager.currentProfile.getItem(ItemID);
                }

                // return either the quantity or if item is currently equipped/material/purchaseable then 1
                if (inventoryItem != null)
                {
                    // A stack count wins when it is positive. Otherwise an item that is in hand, a
                    // material or purchaseable counts as one. Example: Quantity 0 while IN_HAND
                    // gives 1, which satisfies a target of 1 but not 2.
                    if (inventoryItem.Quantity > 0)
                    {
                        return inventoryItem.Quantity;
                    }
                    else if (inventoryItem.Status == ItemStatus.IN_HAND || inventoryItem.IsMaterial || inventoryItem.IsPurchaseable)
                    {
                        return 1;
                    }
                }
                return 0;
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // Re-evaluated from the inventory on each read, so it can turn false again if the
                // quantity later drops.
                return CurrentLevel >= m_targetLevel;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return m_targetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return System.Math.Min(CurrentLevel, m_targetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // Remaining count from live inventory: target 3 with 1 held gives a multiplier of
                // 2.
                return System.Math.Max(m_targetLevel - CurrentLevel, 0);
            }
        }
    }

    // tell the player to gain a certain number of puzzling ranks/stars
    public class HobMasteryTask : Task
    {
        private string m_rhob = string.Empty;
        private int m_targetRank;
        /// <summary>
        /// A cached copy of the profile's puzzle ranking, refreshed by the CurrentRank getter and
        /// by IsComplete.
        /// </summary>
        private int m_currentRank;

        public HobMasteryTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "hob_mastery_task";

            if (initNode.hasChild("action_target"))
            {
                m_rhob = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_targetRank = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public string HobID
        {
            get
            {
                return m_rhob;
            }
        }

        public int TargetRank
        {
            get
            {
                return m_targetRank;
            }
        }

        /// <summary>
        /// Each read replaces the cache with the profile's current ranking for this hob.
        /// </summary>
        public int CurrentRank
        {
            get
            {
                m_currentRank = myProfileManager.currentProfile.getPuzzleRanking(m_rhob);
                return m_currentRank;
            }
            // Only raises the cached rank. The next read of CurrentRank or IsComplete overwrites
            // it with the profile value anyway.
            set
            {
                if (value >= m_currentRank)
                {
                    m_currentRank = value;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // Refreshes the cache as a side effect, which CurrentQuantity and PayMultiplyer
                // then reuse.
                m_currentRank = myProfileManager.currentProfile.getPuzzleRanking(m_rhob);
                return m_currentRank >= m_targetRank;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return m_targetRank;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                // Reads the cache without refreshing it. Call CurrentRank or IsComplete first to
                // get a current figure; before any refresh the value is 0.
                return System.Math.Min(m_currentRank, m_targetRank);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // Also based on the cached rank: target 5 with a cached 2 gives 3.
                return System.Math.Max(m_targetRank - m_currentRank, 0);
            }
        }
    }

    // tell the player to find a certain number of items in a hob
    public class FindNumOfHobItemsTask : Task
    {
        private string m_rhob = string.Empty;
        private int m_targetLevel;
        /// <summary>
        /// Set only from outside through CurrentLevel; UpdateTaskFromServer derives it from a
        /// remaining count.
        /// </summary>
        private int m_currentLevel;

        public FindNumOfHobItemsTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "find_num_of_hob_items_task";

            if (initNode.hasChild("action_target"))
            {
                m_rhob = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }
        public string HobID
        {
            get
            {
                return m_rhob;
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return m_currentLevel;
            }
            // Caps at the target but, unlike ItemCollectionTask, accepts lower values, so progress
            // can move backwards.
            set
            {
                m_currentLevel = value;
                if (m_currentLevel > m_targetLevel)
                {
                    m_currentLevel = m_targetLevel;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                return m_currentLevel >= m_targetLevel;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return m_targetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return System.Math.Min(m_currentLevel, m_targetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                return System.Math.Max(m_targetLevel - m_currentLevel, 0);
            }
        }
    }

    // tell the player to challenge a certain number of hobs
    public class ChallengeHobsTask : Task
    {
        /// <summary>
        /// This type has no target string, so UpdateTaskFromServer applies a challenge_hobs_task
        /// record to every task of this type in the quest.
        /// </summary>
        private int m_targetLevel;
        private int m_currentLevel;

        public ChallengeHobsTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "challenge_hobs_task";

            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return m_currentLevel;
            }
            set
            {
                // Stores any value and only caps it at the target; example with target 5: setting
                // 7 stores 5, and setting 2 stores 2.
                m_currentLevel = value;
                if (m_currentLevel > m_targetLevel)
                {
                    m_currentLevel = m_targetLevel;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                return m_currentLevel >= m_targetLevel;
            }
        }

        public override int TargetQuantity
        {
            get
            {
                return m_targetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return System.Math.Min(m_currentLevel, m_targetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                return System.Math.Max(m_targetLevel - m_currentLevel, 0);
            }
        }
    }

    // tell the player to trade gifts to another player
    public class LeaveGiftsTask : Task
    {
        /// <summary>
        /// Like ChallengeHobsTask, it has only a quantity. Server updates reach every
        /// LeaveGiftsTask in the quest, whatever its target.
        /// </summary>
        private int m_targetLevel;
        private int m_currentLevel;

        public LeaveGiftsTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "leave_gifts_task";

            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return m_currentLevel;
            }
            set
            {
                m_currentLevel = value;
                if (m_currentLevel > m_targetLevel)
                {
                    m_currentLevel = m_targetLevel;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                return m_currentLevel >= m_targetLevel;
            }
        }

        public override int TargetQuantity
        {
            get
            {
                return TargetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return System.Math.Min(CurrentLevel, TargetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // Goes through the public properties rather than the fields. Example: target 4 and
                // current 1 gives 4 - 1 = 3.
                return System.Math.Max(TargetQuantity - CurrentQuantity, 0);
            }
        }
    }


    // tell the player to trade gifts/visit to another player
    public class VisitFriendsTask : Task
    {
        /// <summary>
        /// Same counter scheme as LeaveGiftsTask, matched by type alone during server updates.
        /// </summary>
        private int m_targetLevel;
        private int m_currentLevel;

        public VisitFriendsTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "visit_friends_task";

            if (initNode.hasChild("action_quantity"))
            {
                m_targetLevel = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public int TargetLevel
        {
            get
            {
                return m_targetLevel;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return m_currentLevel;
            }
            set
            {
                m_currentLevel = value;
                if (m_currentLevel > m_targetLevel)
                {
                    m_currentLevel = m_targetLevel;
                }
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                return m_currentLevel >= m_targetLevel;
            }
        }

        public override int TargetQuantity
        {
            get
            {
                return TargetLevel;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return System.Math.Min(CurrentLevel, TargetLevel);
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // Remaining visits: target 3 with current 3 gives 0, so a cumulative skip cost
                // becomes 0.
                return System.Math.Max(TargetQuantity - CurrentQuantity, 0);
            }
        }
    }


    // check for a variable 
    public class VariableCheckTask : Task
    {
        /// <summary>
        /// Name of a profile variable and the value it must equal; both come from the node's
        /// action_target and action_quantity.
        /// </summary>
        private string m_variable = string.Empty;
        private int m_value;

        public VariableCheckTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "variable_check_task";

            if (initNode.hasChild("action_target"))
            {
                m_variable = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_value = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "ERROR"));
            }
        }

        public string Variable
        {
            get
            {
                return m_variable;
            }
        }

        public int Value
        {
            get
            {
                return m_value;
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // Requires an exact match, not a threshold. Example: a Value of 3 with the
                // variable at 4 gives CurrentQuantity 0, so the task is incomplete.
                return CurrentQuantity == 1;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return 1;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                // Queries the profile on every read, so completion follows the variable's live
                // value.
                return myProfileManager.currentProfile.getVar(m_variable) == m_value ? 1 : 0;
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                // A fixed multiplier, so a cumulative skip cost equals its base amount.
                return 1;
            }
        }
    }

    // tell the player to Visit a Hob
    public class VisitHobTask : Task
    {
        private string m_rhob = string.Empty;
        /// <summary>
        /// Public flag written by UpdateTaskFromServer; the hob ID itself is never checked here.
        /// </summary>
        public bool Visited = false;

        public VisitHobTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "visit_hob_task";

            if (initNode.hasChild("action_target"))
            {
                m_rhob = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
        }

        public string HobID
        {
            get
            {
                return m_rhob;
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // Completion rests entirely on the flag pushed in from the server, apart from a
                // purchase.
                return Visited;
            }
        }
        public override int TargetQuantity
        {
            get
            {
                return 1;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                if (Visited)
                {
                    return 1;
                }
                return 0;
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                return 1;
            }
        }
    }

    // tell the player to complete an episode
    public class EpisodeCompleteTask : Task
    {
        /// <summary>
        /// Episode ID that EpisodeManager.IsComplete is asked about on every completion check.
        /// </summary>
        private string m_targetEpisode = string.Empty;

        public EpisodeCompleteTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "episode_complete_task";

            if (initNode.hasChild("action_target"))
            {
                m_targetEpisode = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
        }

        public string TargetEpisode
        {
            get
            {
                return m_targetEpisode;
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // Polled live, so the task completes as soon as the episode manager reports the
                // episode finished.
                return EpisodeManager.IsComplete(m_targetEpisode);
            }
        }
        
        public override int TargetQuantity
        {
            get
            {
                return 1;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                // Derived from IsComplete, so a purchased task also reports 1 out of 1.
                return IsComplete ? 1: 0;
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                return 1;
            }
        }
    }

    // tell the player to upgrade a collection
    public class UpgradeCollectionTask : Task
    {
        private string m_collection = string.Empty;
        /// <summary>
        /// Minimum collection Level for completion; without action_quantity it is 0, which any
        /// found collection meets.
        /// </summary>
        private int m_targetRank;

        public UpgradeCollectionTask(GCXmlNode initNode) : base(initNode)
        {
            m_tasktype = "upgrade_collection_task";

            if (initNode.hasChild("action_target"))
            {
                m_collection = initNode.getChild("action_target").getAttribute("value", "ERROR");
            }
            if (initNode.hasChild("action_quantity"))
            {
                m_targetRank = GCTools.stringToInt(initNode.getChild("action_quantity").getAttribute("value", "0"));
            }
        }

        public string CollectionID
        {
            get
            {
                return m_collection;
            }
        }
        public int TargetRank
        {
            get
            {
                return m_targetRank;
            }
        }

        public override bool IsComplete
        {
            get
            {
                if (IsPurchased)
                {
                    return true;
                }
                // The collection is looked up on every check. An unknown ID gives null and the
                // task stays incomplete unless purchased.
                Collection col = Collection.GetCollection(m_collection);

                if (col == null)
                {
                    return false;
                }

                // Example: target 2 with a collection at Level 3 passes. Progress is still
                // reported only as 0 or 1 out of 1.
                return col.Level >= m_targetRank;
            }
        }

        public override int TargetQuantity
        {
            get
            {
                return 1;
            }
        }
        public override int CurrentQuantity
        {
            get
            {
                return IsComplete ? 1 : 0;
            }
        }

        public override int PayMultiplyer
        {
            get
            {
                return 1;
            }
        }
    }
    
    /// <summary>
    /// Restores the begun state from server data with no interface, conversation or analytics; a
    /// later OfficiallyBeginQuest returns early.
    /// </summary>
    public void InitializeBegunFromServer()
    {
        m_servernotifiedactive = true;
    }

    /// <summary>
    /// Restores completion without side effects, so a later OfficiallyCompleteQuest returns at once
    /// and the counters are not bumped again.
    /// </summary>
    public void InitializeCompletedFromServer()
    {
        m_completed = true;
    }

    /// <summary>
    /// Starts an available quest once. It refreshes the quest icons, and unless the quest can
    /// already be completed it plays the opening conversation or opens the info window, then
    /// records an analytics event.
    /// </summary>
    public void OfficiallyBeginQuest()
    {
        if (Available)
        {
            if (m_servernotifiedactive)
            {
                return;
            }
            // Set before any interface work, so a call triggered from inside this method or later
            // stops at the check above.
            m_servernotifiedactive = true;

            // Skipped when no GuiManager exists. When one does, the as-cast result is used
            // directly, so a "quest_icons" gui of type Gui_QuestIconBar must be registered.
            if (GuiManager.current != null)
            {
                Gui_QuestIconBar iconbar = GuiManager.current.getGui("quest_icons") as Gui_QuestIconBar;
                iconbar.updateQuestIcons();
            }

            // A quest that QuestManager says can already be completed skips both the conversation
            // and the analytics event.
            if (QuestManager.CanComplete(ID))
            {
                return;
            }

            // When a conversation started, convo_ended opens the info window later; otherwise it
            // opens here straight away.
            if (!BeginConversation())
            {
                if (GuiManager.current != null)
                {
                    Gui_QuestInfoWindow wind = GuiManager.current.getGui("quest_info") as Gui_QuestInfoWindow;
                    wind.openWindow(this);
                }
            }

            // Reached whether or not a conversation started.
            Analytics.QuestStartEvent(this);
        }
    }

    /// <summary>
    /// Finishes the quest once. It sets the flag, plays the ending conversation, refreshes icons,
    /// bumps type counters, unlocks follow-up quests and saves the profile.
    /// </summary>
    public void OfficiallyCompleteQuest()
    {
        if (m_completed)
        {
            return;
        }

        // Set before the side effects, so repeat calls, including those from the unlock step,
        // return at the guard.
        m_completed = true;
        if (!string.IsNullOrEmpty(m_endconversation))
        {
            Service.get<Service_Conversation>().startConversation(m_endconversation);
        }

        // No null check here, unlike OfficiallyBeginQuest: GuiManager.current and the
        // "quest_icons" gui must exist when a quest completes.
        Gui_QuestIconBar iconbar = GuiManager.current.getGui("quest_icons") as Gui_QuestIconBar;
        iconbar.updateQuestIcons();

        // profile update, server scribble
        if (m_type == QuestType.PRIMARY)
        {
            // Only PRIMARY and SECONDARY quests bump counters. A secondary quest bumps two
            // variables, and PREMIUM, EVENT and OTHER quests bump none.
            myProfileManager.currentProfile.incrementVar("total_primary_quests_completed", 1);
        }
        else if (m_type == QuestType.SECONDARY)
        {
            myProfileManager.currentProfile.incrementVar("total_secondary_quests_completed", 1);
            myProfileManager.currentProfile.incrementVar("tab_2ndquests_completed", 1);
        }

        // Unlocking runs after the counters have changed, and saving comes last so a single save
        // covers this completion.
        QuestManager.UnlockNewQuests();
        myProfileManager.currentProfile.SaveProfile();
    }

    /// <summary>
    /// Returns true only when it actually started the opening conversation. An empty or null ID, or
    /// one already viewed, returns false so the caller opens the info window itself.
    /// </summary>
    public bool BeginConversation()
    {
        if (!m_convoviewed && !string.IsNullOrEmpty(m_startconversation))
        {
            Service_Conversation cs = Service.get<Service_Conversation>();
            // The handler is subscribed before the conversation starts, so it is already in place
            // if the conversation ends during startConversation.
            cs.onConversationEnded += convo_ended;
            cs.startConversation(m_startconversation);
            // Marked after starting, which makes a second call return false.
            m_convoviewed = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unsubscribes itself first so it runs once per subscription. The id is ignored, so whichever
    /// conversation ends first while subscribed opens this quest's info window.
    /// </summary>
    public void convo_ended(string id)
    {
        Service.get<Service_Conversation>().onConversationEnded -= convo_ended;
        Gui_QuestInfoWindow wind = GuiManager.current.getGui("quest_info") as Gui_QuestInfoWindow;
        wind.openWindow(this);
    }

    public QuestType Type
    {
        get
        {
            return m_type;
        }
    }

    public string ID
    {
        get
        {
            return m_id;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
    }

    public string HintID
    {
        get
        {
            return m_hintid;
        }
    }

    public string DropTableID
    {
        get
        {
            return m_droptableid;
        }
    }

    public string Description
    {
        get
        {
            return m_description;
        }
    }

    public string StartConversation
    {
        get
        {
            return m_startconversation;
        }
    }
    public bool ConvoViewed
    {
        get
        {
            return m_convoviewed;
        }
    }

    public string EndConversation
    {
        get
        {
            return m_endconversation;
        }
    }

    public bool Available
    {
        get
        {
            return m_available;
        }
    }

    public bool RunOnce
    {
        get
        {
            return m_runonce;
        }
    }

    public string Image
    {
        get
        {
            return m_imageID;
        }
    }

    /// <summary>
    /// Reports only the officially completed flag and doesn't look at the tasks, whose state is
    /// read through each Task's IsComplete.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            return m_completed;
        }
    }

    public bool IsActive
    {
        get
        {
            return m_active;
        }
        set
        {
            m_active = value;
        }
    }

    public bool ServerNotifiedActive
    {
        get
        {
            return m_servernotifiedactive;
        }
    }

    /// <summary>
    /// Applies one server task record to the matching tasks of this quest; an unknown taskType
    /// changes nothing. The quantity is a char, so arithmetic and comparisons use its numeric
    /// UTF-16 code. A purchased flag of false never clears an earlier purchase.
    /// </summary>
    public void UpdateTaskFromServer(string target, string taskType, char quantity, bool purchased)
    {
        switch (taskType)
        {
            case "episode_complete_task":
                {
                    foreach (var t in tasks)
                    {
                        // Episode, possession, variable and collection tasks are matched by their
                        // target and take only the purchase flag, because their progress is polled
                        // live.
                        if (t is QuestData.EpisodeCompleteTask && (t as QuestData.EpisodeCompleteTask).TargetEpisode == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }
                        }
                    }
                    break;
                }
            case "item_possession_task":
                {
                    foreach (var t in tasks)
                    {
                        if (t is QuestData.ItemPossessionTask && (t as QuestData.ItemPossessionTask).ItemID == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }
                        }
                    }
                    break;
                }
            case "variable_check_task":
                {
                    foreach (var t in tasks)
                    {
                        if (t is QuestData.VariableCheckTask && (t as QuestData.VariableCheckTask).Variable == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }
                        }
                    }
                    break;
                }
            case "upgrade_collection_task":
                {
                    foreach (var t in tasks)
                    {
                        if (t is QuestData.UpgradeCollectionTask && (t as QuestData.UpgradeCollectionTask).CollectionID == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }
                        }
                    }
                    break;
                }
            case "item_collection_task":
                {
                    foreach (var t in tasks)
                    {
                        // The server quantity is applied as progress through the ratchet setter.
                        // Example: a current level of 4 with quantity (char)6 and target 10
                        // becomes 6, while (char)2 leaves 4.
                        if (t is QuestData.ItemCollectionTask && (t as QuestData.ItemCollectionTask).ItemID == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            try
                            {
                                (t as QuestData.ItemCollectionTask).CurrentLevel = quantity;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in hob_mastery_task!!");
                            }
                        }
                    }
                    break;
                }
            case "hob_mastery_task":
                {
                    foreach (var t in tasks)
                    {
                        // The quantity is ignored here. The rank comes from the profile and passes
                        // through the setter, which only raises the cached value.
                        if (t is QuestData.HobMasteryTask && (t as QuestData.HobMasteryTask).HobID == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }
                            (t as QuestData.HobMasteryTask).CurrentRank = myProfileManager.currentProfile.getPuzzleRanking(target);
                        }
                    }
                    break;
                }
            case "find_num_of_hob_items_task":
                {
                    foreach (var t in tasks)
                    {
                        // Here the quantity means the count still remaining, and the new level is
                        // TargetQuantity minus it. Example: target 10 with quantity (char)3 sets
                        // level 7.
                        if (t is QuestData.FindNumOfHobItemsTask && (t as QuestData.FindNumOfHobItemsTask).HobID == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            try
                            {
                                (t as QuestData.FindNumOfHobItemsTask).CurrentLevel = t.TargetQuantity - quantity;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in find_num_of_hob_items_task!!");
                            }
                        }
                    }
                    break;
                }
            case "challenge_hobs_task":
                {
                    foreach (var t in tasks)
                    {
                        // Matched by type alone, so every ChallengeHobsTask in the quest gets the
                        // same remaining-count conversion whatever the target string.
                        if (t is QuestData.ChallengeHobsTask)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            try
                            {
                                (t as QuestData.ChallengeHobsTask).CurrentLevel = t.TargetQuantity - quantity;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in challenge_hobs_task!!");
                            }
                        }
                    }
                    break;
                }
            case "leave_gifts_task":
                {
                    foreach (var t in tasks)
                    {
                        // Same type-only match and remaining-count conversion as for challenge
                        // tasks: target 5 with quantity (char)2 sets level 3.
                        if (t is QuestData.LeaveGiftsTask)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            try
                            {
                                (t as QuestData.LeaveGiftsTask).CurrentLevel = t.TargetQuantity - quantity;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in leave_gifts_task!!");
                            }
                        }
                    }
                    break;
                }
            case "visit_friends_task":
                {
                    foreach (var t in tasks)
                    {
                        // Type-only match again, with the level set to target minus the remaining
                        // count.
                        if (t is QuestData.VisitFriendsTask)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            try
                            {
                                (t as QuestData.VisitFriendsTask).CurrentLevel = t.TargetQuantity - quantity;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in visit_friends_task!!");
                            }
                        }
                    }
                    break;
                }
            case "visit_hob_task":
                {
                    foreach (var t in tasks)
                    {
                        // Matched on the base ActionTarget, which holds the same action_target
                        // text as HobID.
                        if (t is QuestData.VisitHobTask && t.ActionTarget == target)
                        {
                            if (purchased)
                            {
                                t.IsPurchased = true;
                            }

                            // Visited becomes true only when the remaining count is zero. Any
                            // other value sets it false, so a later nonzero report clears an
                            // earlier visit.
                            try
                            {
                                (t as QuestData.VisitHobTask).Visited = quantity == 0;
                            }
                            catch
                            {
                                Debug.Log("Can't turn " + quantity + " into an 'int' in visit_hob_task!!");
                            }
                        }
                    }
                    break;
                }
            default:
                break;
        }
    }

    #region Helpers
    // task helper class
    public class TaskHelper
    {
        /// <summary>
        /// Set by initFromXmlNode. Subclasses read Target as a hub, collection, shop item or
        /// episode ID and read Parameters[0] for extra data.
        /// </summary>
        public string Target = string.Empty;
        public string Tooltip = string.Empty;
        public List<string> Parameters = new List<string>();

        public TaskHelper()
        {
        }

        /// <summary>
        /// Requires tooltip, target and parameters children, because their getChild results are
        /// used directly. The parameters value is split as CSV, and a tooltip of "none" becomes
        /// empty.
        /// </summary>
        public virtual void initFromXmlNode(GCXmlNode node)
        {
            Tooltip = node.getChild("tooltip").getAttribute("value");
            Target = node.getChild("target").getAttribute("value");
            Parameters = GCTools.csvToStringList(node.getChild("parameters").getAttribute("value"));

            if (Tooltip == "none")
            {
                Tooltip = string.Empty;
            }
        }

        /// <summary>
        /// The shared final step: closes the quest info window. Subclasses call it after their own
        /// action succeeds.
        /// </summary>
        public virtual void Activate(Gui sender)
        {
            (GuiManager.current.getGui("quest_info") as Gui_QuestInfoWindow).Close();
        }

        /// <summary>
        /// Blocks helpers while the current scene is an episode, going by its scene name.
        /// </summary>
        public virtual bool CanActivate()
        {
            if (EpisodeManager.IsEpisode(Game.current.currentScene.name))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Sends the player to a hub scene, but only once the profile variable "_hub_" plus Target is
    /// above zero.
    /// </summary>
    public class SceneHelper : TaskHelper
    {
        public SceneHelper() : base()
        {
        }

        public override bool CanActivate()
        {
            if(base.CanActivate() && !EpisodeManager.IsEpisode(Game.current.currentScene.name))
            {
                // The unlock check reads a Service_Variables value named from Target; 0 or below
                // keeps the helper inactive.
                if(Service.get<Service_Variables>().get("_hub_" + Target) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Activate(Gui sender)
        {
            if (CanActivate()) {
                SceneTransitionData transData = new SceneTransitionData();
                // A Target containing "/" is split at the last slash. Example: "area/room" gives
                // instance "area" and scene "area/scene_room", and "a/b/c" gives instance "a/b"
                // and scene "a/b/scene_c".
                if(Target.Contains("/"))
                {
                    transData.instanceID = Target.Substring(0, Target.LastIndexOf("/"));
                    transData.secondSceneID = transData.instanceID + "/" + "scene_" + Target.Substring(Target.LastIndexOf("/") + 1);
                }
                else
                {
                    // A Target without a slash defaults to the hub instance, so "room" becomes
                    // "hub/scene_room".
                    transData.instanceID = "hub";
                    transData.secondSceneID = transData.instanceID + "/" + "scene_" + Target;
                }
                transData.fadeToBlack = true;
                transData.fadeFromBlack = true;
                transData.fadeOutMusic = false;
                // Both fades use a colour parsed from the CSV RGBA text "0,0,0,0"; the same block
                // appears in the other scene-changing helpers.
                transData.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
                transData.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");
                Game.current.currentScene.requestSceneChange(transData);

                // The quest info window closes only after the scene change has been requested.
                base.Activate(sender);
            }
        }
    }

    /// <summary>
    /// Leads to a puzzle named by Parameters[0] inside a hub area gated by the "_hub_" plus Target
    /// variable, so the parameters must contain at least one entry.
    /// </summary>
    public class RhogHelper : TaskHelper
    {
        public RhogHelper() : base()
        {
        }

        public override bool CanActivate()
        {
            if (base.CanActivate() && !EpisodeManager.IsEpisode(Game.current.currentScene.name))
            {
                if (Service.get<Service_Variables>().get("_hub_" + Target) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Activate(Gui sender)
        {
            if (CanActivate())
            {
                Gui_MapScreen wind = GuiManager.current.getGui("map") as Gui_MapScreen;
                wind.Close();

                Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName(Parameters[0]);

                // An unranked puzzle opens a confirmation window with the puzzle name and Target
                // instead of changing scene, and the quest info window stays open.
                if (!puzzle.RankedPuzzle)
                {
                    (GuiManager.current.getGui("hob_ranked_confirm") as Gui_HobRankedConfirmationWindow).Open(Parameters[0], Target);
                }
                else
                {
                    SceneTransitionData transData = new SceneTransitionData();
                    transData.instanceID = "hub";
                    transData.secondSceneID = transData.instanceID + "/" + "scene_" + puzzle.EntryScene;

                    // The puzzle's pan side is stored in the profile before the scene change is
                    // requested.
                    myProfileManager.currentProfile.setVar("_pan", puzzle.PanSide);

                    transData.fadeToBlack = true;
                    transData.fadeFromBlack = true;
                    transData.fadeOutMusic = false;
                    transData.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
                    transData.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");
                    Game.current.currentScene.requestSceneChange(transData);

                    base.Activate(sender);
                }
            }
        }
    }

    /// <summary>
    /// Moves the player to a collection's starting scene. It has no hub-variable gate, only the
    /// base check against being in an episode.
    /// </summary>
    public class ExhibitHelper : TaskHelper
    {
        public ExhibitHelper() : base()
        {
        }

        public override bool CanActivate()
        {
            if (base.CanActivate() && !EpisodeManager.IsEpisode(Game.current.currentScene.name))
            {
                return true;
            }
            return false;
        }

        public override void Activate(Gui sender)
        {
            if (CanActivate()) {
                Gui_MapScreen wind = GuiManager.current.getGui("map") as Gui_MapScreen;
                wind.Close();

                // The collection named by Target supplies the pan side and starting scene, and the
                // result is used without a null check.
                ItemCollection exhibit = myProfileManager.currentProfile.GetCollection(Target);

                SceneTransitionData transData = new SceneTransitionData();
                myProfileManager.currentProfile.setVar("_pan", exhibit.PanSide);

                transData.instanceID = "hub";
                transData.secondSceneID = transData.instanceID + "/" + "scene_" + exhibit.StartingScene;
                transData.fadeToBlack = true;
                transData.fadeFromBlack = true;
                transData.fadeOutMusic = false;
                transData.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
                transData.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");
                Game.current.currentScene.requestSceneChange(transData);

                base.Activate(sender);
            }
        }
    }

    /// <summary>
    /// Opens the shop at the Target item. Activate calls no CanActivate first, so it runs even
    /// during an episode.
    /// </summary>
    public class ShopHelper : TaskHelper
    {
        public ShopHelper() : base()
        {
        }
        
        public override void Activate(Gui sender)
        {
            (GuiManager.current.getGui("shop") as Gui_ShopWindow).openToItem(Target);
            base.Activate(sender);
        }
    }

    /// <summary>
    /// Offers to start an episode named by Target, passing Parameters[0] along to the confirmation
    /// window.
    /// </summary>
    public class MemoryHelper : TaskHelper
    {
        public MemoryHelper() : base()
        {
        }
        
        public override bool CanActivate()
        {
            // Target must be a real episode that is not finished yet, and the player must not
            // already be in an episode scene; the base check is not called.
            return EpisodeManager.IsEpisode(Target) 
                && !EpisodeManager.IsComplete(Target) && !EpisodeManager.IsEpisode(Game.current.currentScene.name);
        }

        public override void Activate(Gui sender)
        {
            // The confirmation window gets Target and Parameters[0], and the quest info window
            // closes only after the check passes.
            if (CanActivate())
            {
                (GuiManager.current.getGui("ep_confirm") as Gui_EpisodeConfirmationWindow).Open(Target, Parameters[0]);
                base.Activate(sender);
            }
        }
    }
    #endregion
}
