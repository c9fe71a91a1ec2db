/*
 * Loads puzzle definitions from the puzzles XML and tracks each puzzle's status, score and rank.
 * PuzzleSet builds one Puzzle per "puzzle" node through Puzzle.instantiatePuzzle, looks puzzles up
 * by ID or scene path, and forwards score and status saves to them. Score flows in through
 * AddToScore or InitializeScore, and CheckRankIncrease then spends it against RankLevels
 * thresholds one rank at a time, reporting each step to Analytics. Status moves to STARTED through
 * begin and to COMPLETED once through complete. The raw-data methods copy status to and from saved
 * dictionaries keyed by puzzle ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HSMiniJSON;
using UnityEngine;

public class Puzzle
{
    /// <summary>
    /// One rank step: the score needed to move into this rank and the drop table it names.
    /// </summary>
    public class Rank
    {
        private long score_required = 0L;
        private string droptable = string.Empty;

        public Rank(long score, string drop)
        {
            score_required = score;
            droptable = drop;
        }

        public long Score { get { return score_required; } }
        public string Drop { get { return droptable; } }
    }


    public enum EPaymentMethod
    {
        ENERGY = 0,//unused
        COINS,
    }

    //This will default to COINS, and will only be change by config in the puzzle.xml.
    public static EPaymentMethod PaymentMethod = Puzzle.EPaymentMethod.COINS;

    public enum Status
    {
        INVALID,
        UNSTARTED,
        STARTED,
        COMPLETED,
    }

    /// <summary>
    /// Keyed by rank level ID from the XML; a puzzle with no rank list gets a single level 0
    /// needing no score.
    /// </summary>
    public Dictionary<short, Rank> RankLevels = new Dictionary<short, Rank>();
    /// <summary>
    /// Filled from the "rewards" list: each tier's value attribute maps to that tier node's text.
    /// </summary>
    public Dictionary<string/* crate roll */, string/* drop table */> RewardItems = new Dictionary<string, string>();

    public string id = string.Empty;
    public string type = string.Empty;

    public string goalText = string.Empty;
    public Status status = Status.UNSTARTED;

    public string globalScriptID = string.Empty;
    public Service_GlobalScripting globalScripting = Service.get<Service_GlobalScripting>();
    public int DiamondCost = 5;
    
    private bool m_rankedPuzzle = false;
    public bool RankedPuzzle { get { return m_rankedPuzzle; } }

    /// <summary>
    /// Counts replays; as a ushort it wraps to 0 after 65535 increments.
    /// </summary>
    private ushort numreplays = 0;
    public ushort NumReplays { get { return numreplays; } }


    public ushort IncrementNumReplays()
    {
        ++numreplays;
        return numreplays;
    }

    public void ResetNumReplays()
    {
        numreplays = 0;
    }

    public int priority = 0;
    public ushort basecoincost = 5;
    public ushort currentcoincost
    {
        get
        {
            // Special case: "rhog_crate_2" is free at rank 0 when HasNCurrency says the profile
            // lacks basecoincost, e.g. a base cost of 5. Every other case charges basecoincost.
            if (id == "rhog_crate_2" && Ranking == 0 && !myProfileManager.currentProfile.HasNCurrency(basecoincost)) // do not charge fee
                return 0;
            return basecoincost;
        }
    }

    public int PanSide = 0; //relocation on hidden objects bringup. 0 = nothing, 1 = right, 2 = left. set from xml

    public string ImageID = string.Empty;
    public string Name = string.Empty;
    public string Description = string.Empty;

    protected bool hasRewardScreen = false;

    public string EntryScene = string.Empty;
    public string PublishID = string.Empty;

    /// <summary>
    /// m_score is progress within the current rank and shrinks on each rank-up, while
    /// m_instanceScore restarts on Replay. m_cumulativeScore is never reduced by rank-ups.
    /// </summary>
    private long m_score = 0L;
    private long m_instanceScore = 0L;
    private long m_cumulativeScore = 0L;
    private long m_hiScore = 0L;
    private short m_ranking = 0;
    private short m_startRank = 0;
    private bool m_IsNewlyMaxRank = false;

    string m_iTunesConnectID = string.Empty;

    public long Score { get { return m_score; } }
    public long InstanceScore { get { return m_instanceScore; } }
    public long CumulativeScore { get { return m_cumulativeScore; } }
    public long HiScore { get { return m_hiScore; } }
    public short Ranking { get { return m_ranking; } }
    public short StartRanking { get { return m_startRank; } }
    public string iTunesConnectID { get { return m_iTunesConnectID; } }

    public bool IsNewlyMaxRank
    {
        get
        {
            return m_IsNewlyMaxRank;
        }
        set
        {
            m_IsNewlyMaxRank = value;
        }
    }

    public VoidEvent onCompletion;

    public float GetNextRankUpPercentage(float score)
    {
        if (RankedPuzzle == false)
            return 0f;

        // The loop body returns on its first pass, so it acts as a single check. If the current
        // rank is known and a next rank exists, the result is score over the next threshold, e.g.
        // 250 of 1000 gives 0.25. If the current rank is not a key, control falls through to
        // long.MaxValue.
        var ms = (long)score;
        var nextRank = m_ranking;
        while (RankLevels.ContainsKey(nextRank))
        {
            if (RankLevels.ContainsKey((short)(nextRank + 1)))
                return (float)ms / (float)(RankLevels[(short)(nextRank + 1)].Score);
            else
                // already at the max... how did we get here?
                return 0f;
        }

        // important, should never hit this point
        return (float)long.MaxValue;
    }

    /// <summary>
    /// Reaching MAX_HOB_RANK from below sets IsNewlyMaxRank. Any other rank up to the max clears
    /// it, including setting the max again while already there. A value above the max changes
    /// nothing.
    /// </summary>
    public void SetRanking(short r)
    {
        if (r == Constants.MAX_HOB_RANK && m_ranking < Constants.MAX_HOB_RANK)
        {
            m_IsNewlyMaxRank = true;
            m_ranking = Constants.MAX_HOB_RANK;
        }
        else if(r <= Constants.MAX_HOB_RANK) 
        {
            m_IsNewlyMaxRank = false;
            m_ranking = r;
        }
    }

    public void AddToScore(long s)
    {
        // Each addition goes to all three scores, then may roll over into rank-ups that reduce
        // only m_score.
        m_score += s;
        m_instanceScore += s;
        m_cumulativeScore += s;

        CheckRankIncrease();
    }

    public bool CheckRankIncrease()
    {
        // Thresholds are per step, not totals. At rank 0, with level 1 needing 100, level 2
        // needing 150 and a score of 300, the first pass spends 100 to reach rank 1 with 200 left.
        // The recursive pass then spends 150 to reach rank 2 with 50 left. The return value
        // reports only whether the first step happened.
        var intermediateScore = m_score;
        var nextRank = (short)(Ranking + 1);
        if (RankLevels.ContainsKey(nextRank) && intermediateScore >= RankLevels[nextRank].Score)
        {

            intermediateScore -= RankLevels[nextRank].Score;
            m_score = intermediateScore;

            SetRanking((short)(m_ranking + 1));

            // Need to be able to break down the stars earned per level: this way
            var prevRank = myProfileManager.currentProfile.getVar("hob_" + Name + "_thisRank");

            // Each single step reports one "stars" GRIND currency, along with the per-rank var
            // read just before it is reset to 0.
            Service_Loot.LootResult r = new Service_Loot.LootResult();
            r.Currencies.Add("stars", new Service_Loot.LootResult.Currency(Service_Loot.LootResult.Currency.eCurrencyType.GRIND, 1));
            Analytics.HobRankUpEvent(this, r, prevRank);

            myProfileManager.currentProfile.setVar("hob_" + Name + "_thisRank", 0);
            
            // Check level up again, might have gone up more than one level
            CheckRankIncrease();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rollover starts from the current Ranking, so set the rank before loading a saved score.
    /// Loading also sends a rank-up event for each step it makes.
    /// </summary>
    public void InitializeScore(long s)
    {
        m_score = s;

        CheckRankIncrease();
    }

    public void InitializeCumulativeScore(long s)
    {
        m_cumulativeScore = s;
    }

    /// <summary>
    /// Keeps m_score and the rank; only the per-play score restarts, and StartRanking remembers the
    /// rank the replay began at.
    /// </summary>
    public void Replay()
    {
        m_startRank = m_ranking;
        m_instanceScore = 0L;
    }

    public virtual void initFromXml(GCXmlNode node)
    {
        id = node.getAttribute("id");
        type = node.getAttribute("type");
        goalText = Localization.Localize(node.getAttribute("task_text"));

        globalScriptID = node.getAttribute("global_script");
        priority = GCTools.stringToInt(node.getAttribute("priority"));
        basecoincost = (ushort)GCTools.stringToInt(node.getAttribute("coincost"));
        DiamondCost = GCTools.stringToInt(node.getAttribute("diamondcost"));

        m_rankedPuzzle = GCTools.stringToBool(node.getAttribute("rankedpuzzle"), false);
        
        ImageID = node.getAttribute("image");
        Name = node.getAttribute("name");
        Description = node.getAttribute("desc");
        EntryScene = node.getAttribute("entry_scene");
        PanSide = GCTools.stringToInt(node.getAttribute("pan_side", "0"));

        foreach (GCXmlNode child in node.getChildren("list"))
        {
            var attr = child.getAttribute("type");
            if (attr == "rank_levels")
            {
                foreach (GCXmlNode level in child.getChildren("level"))
                {
                    // Each level needs an "id" and a "drop" child. Levels sharing an ID make
                    // Dictionary.Add throw ArgumentException, as do reward tiers sharing a value.
                    short levelID = (short)GCTools.stringToInt(level.getChild("id").getAttribute("value"));
                    long score = 0L;

                    if (level.hasChild("total_score_required"))
                    {
                        // Scores pass through stringToInt, so a threshold is limited to int range
                        // even though Rank stores a long.
                        score = GCTools.stringToInt(level.getChild("total_score_required").getAttribute("value"));
                    }
                    else
                    {
                        // fallback for deprecated layout
                        if (Constants.RANK_LEVELS.ContainsKey(levelID))
                            score = Constants.RANK_LEVELS[levelID];
                    }

                    string drop = level.getChild("drop").getAttribute("value");

                    RankLevels.Add(levelID, new Rank(score, drop));
                }
            }
            else if (attr == "rewards")
            {
                foreach (GCXmlNode nodey in child.getChildren("tier"))
                {
                    RewardItems.Add(nodey.getAttribute("value"), nodey.text);
                }
            }
        }

        // Without a rank list the puzzle still gets level 0, scoring 0 and using the puzzle node's
        // own "drop" attribute.
        if (RankLevels.Count == 0)
        {
            RankLevels.Add(0, new Rank(0L, node.getAttribute("drop")));
        }

        if (node.getChildSafe("publish_link_id") != null)
        {
            PublishID = node.getChild("publish_link_id").getAttribute("value", string.Empty);
        }

        // This ID is read only for ranked puzzles and stays empty otherwise.
        if (m_rankedPuzzle)
        {
            m_iTunesConnectID = node.getAttribute("iTunesConnectID");
        }
    }

    public void Reset()
    {
        status = Status.UNSTARTED;
    }

    public virtual void begin()
    {
        beginWithoutSave();
    }
    public virtual void beginWithoutSave()
    {
        status = Status.STARTED;
    }

    public virtual void complete()
    {
        // Runs once: status is set first, so a repeated call, including one made from the script
        // or the event, does nothing.
        if (status != Status.COMPLETED)
        {
            status = Status.COMPLETED;

            if (globalScriptID != string.Empty)
            {
                globalScripting.runScript(globalScriptID);
            }

            if (onCompletion != null)
                onCompletion();
        }
    }

    public static Puzzle instantiatePuzzle(GCXmlNode node)
    {
        Puzzle p = new Puzzle();

        p.initFromXml(node);

        return p;
    }

    public virtual void getRawData(ref WidgetData dataList)
    {
        dataList.Enqueue((int)status);
    }

    public virtual void getRawData(ref Dictionary<string, int> dataList)
    {
        // Dictionary.Add throws if the ID is already present, so two puzzles sharing an ID cannot
        // both be saved into one dictionary.
        dataList.Add(id, (int)status);
    }

    public virtual void applyRawData(ref WidgetData dataList)
    {
        status = (Status)dataList.Dequeue();
    }

    // Should only be used for loading user's profile from server
    public virtual void applyStatus(Status s)
    {
        status = s;
    }

    public virtual void applyRawData(ref Dictionary<string, int> dataList)
    {
        // Throws KeyNotFoundException when the ID is absent; PuzzleSet.applyRawData checks for the
        // key first.
        status = (Status)dataList[id];
    }
}
public class PuzzleSet
{
    public List<Puzzle> puzzles = new List<Puzzle>();

    public PuzzleSet()
    {
        // If the file cannot be opened, the set stays empty and only a log line is written.
        XmlFile pushshippy = new XmlFile("data/xml/puzzles");

        if (pushshippy.status == true)
        {
            foreach (GCXmlNode child in pushshippy.root.getChildren("puzzle"))
            {
                puzzles.Add(Puzzle.instantiatePuzzle(child));
            }
        }
        else
        {
            Debug.Log("Error opening puzzles.xml");
        }
    }

    public List<Puzzle> getAllActive()
    {
        //sort in order of priority so the base rhog is first
        puzzles.Sort(new PuzzlePriorityComparer());

        // Sorting is done in place on the shared list, so after this call getActivePuzzle and the
        // raw-data loops also see priority order.
        List<Puzzle> actives = new List<Puzzle>();

        foreach (Puzzle p in puzzles)
        {
            if (p.status == Puzzle.Status.STARTED)
            {
                actives.Add(p);
            }
        }

        return actives;
    }

    public Puzzle getByName(string id)
    {
        //get the real id from any scene ids in the event this is a space scene
        id = id.Substring(id.LastIndexOf("/") + 1);
        // After cutting everything up to the last "/", the first six characters are cut whenever
        // "scene_" appears anywhere. For example, "inst/scene_rhog_crate_2" becomes
        // "rhog_crate_2".
        if (id.Contains("scene_"))
        {
            id = id.Substring(6);
        }

        foreach (Puzzle p in puzzles)
        {
            if (p.id == id)
            {
                return p;
            }
        }

        // Returns null after logging when no puzzle matches; the lookups below turn that into
        // INVALID, 0, -1 or no action.
        Debug.Log("Couldn't find puzzle \"" + id + "\".");

        return null;
    }

    public Puzzle.Status getStatus(string id)
    {
        Puzzle rPuzzle = getByName(id);

        Puzzle.Status rStatus = Puzzle.Status.INVALID;

        if (rPuzzle != null)
        {
            rStatus = rPuzzle.status;
        }

        return rStatus;
    }

    public long getInstanceScore(string id)
    {
        Puzzle p = getByName(id);

        return p != null ? p.InstanceScore : 0L;
    }

    public void addToScore(string id, long s)
    {
        Puzzle p = getByName(id);

        if (p != null)
        {
            p.AddToScore(s);
        }
    }

    public short getRanking(string id)
    {
        Puzzle p = getByName(id);

        // -1 marks an unknown puzzle; known ranks are clamped to 0..6, so a rank of 9 reads as 6.
        if (p == null)
            return -1;

        var intval = p.Ranking;

        if (intval < 0)
            intval = 0;
        else if (intval > 6)
            intval = 6;

        return intval;
    }

    public short getRanking()
    {
        Puzzle p = getActivePuzzle();

        // With no started puzzle this reads rank 0, not -1.
        var intval = p != null ? p.Ranking : (short)0;

        if (intval < 0)
            intval = 0;
        else if (intval > 6)
            intval = 6;

        return intval;
    }

    internal Puzzle getActivePuzzle()
    {
        // Returns the first STARTED puzzle in list order, which is file order until getAllActive
        // sorts the list.
        foreach (Puzzle p in puzzles)
        {
            if (p.status == Puzzle.Status.STARTED)
            {
                return p;
            }
        }

        return null;
    }

    public void getRawData(ref WidgetData dataList)
    {
        for (int i = 0; i < puzzles.Count; ++i)
        {
            puzzles[i].getRawData(ref dataList);
        }
    }

    public void getRawData(ref Dictionary<string, int> dataList)
    {
        foreach (Puzzle p in puzzles)
        {
            p.getRawData(ref dataList);
        }
    }

    public void applyRawData(ref WidgetData dataList)
    {
        for (int i = 0; i < puzzles.Count; ++i)
        {
            puzzles[i].applyRawData(ref dataList);
        }
    }

    public void applyRawData(ref Dictionary<string, int> dataList)
    {
        // Puzzles with no saved entry keep their current status.
        if (puzzles.Count > 0)
        {
            foreach (Puzzle p in puzzles)
            {
                if (dataList.ContainsKey(p.id) == true)
                    p.applyRawData(ref dataList);
            }
        }
    }
}

public class PuzzlePriorityComparer : System.Collections.Generic.IComparer<Puzzle>
{
	#region IComparer<Puzzle> Members

	public int Compare(Puzzle a, Puzzle b)
	{
		// Sorts by descending priority, so priority 10 comes before 3. List.Sort is not stable, so
		// equal priorities may come out in any order.
		if (a.priority < b.priority)
			return 1; //swap
		else if (a.priority > b.priority)
			return -1; //keep order
		else
			return 0; // don't care!

	}
	#endregion
}
