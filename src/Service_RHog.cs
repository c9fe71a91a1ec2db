/*
 * Runs one round of a find-the-items puzzle. setRHogItems loads the round's entries: as many as
 * the bar has labels go into currentItems, bound to those labels in order, and the rest wait in
 * backlogItems. A find is checked with validate and then passed to setItemFound, which scores it
 * against a combo meter that decays over time, moves the item (or its stack, once the stack is
 * complete) into foundItems, and refills the freed label from the backlog. Misclicks drop a combo
 * level, and both scored finds and penalised misclicks are logged with their time gaps. The hint
 * helpers pick random unfound entries, and SetComplete marks everything found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Service_RHog is responsible for the running of the rhog bar.
/// 
/// Primarily, Service_RHog is responsible for:
/// - the validation of the items found in the scene,
/// - tracking the combo meter and the score
/// 
///</summary>
public class Service_RHog : Service
{
	
	/// <summary>
	/// Ids of every RHItem and RHStack passed to setRHogItems; it is appended to there and cleared
	/// only by forgetAll.
	/// </summary>
	public List<string>		items				    = new List<string>();
	public VoidEvent        onListUpdated;
    public VoidEvent        onListUpdatedFast;
	
	/// <summary>
	/// Entries bound to bar labels, each an RHItem or an RHStack; found entries stay here, and
	/// addFoundItem appends entries taken from the backlog.
	/// </summary>
	public List<object>		currentItems;
	
	/// <summary>
	/// Kept in load order; addFoundItem always takes from the front.
	/// </summary>
	public List<object>		backlogItems; // waiting to be added when we reach them in the currentItems
		
	
	
	/// <summary>
	/// register a callback here to be notified each time the item is found
	/// the object parameter will be either an RHItem or an RHStack
	/// </summary>
	public delegate void ItemHandler(object item);
	/// <summary>
	/// Raised by addFoundItem, and by SetComplete for backlog entries.
	/// </summary>
	public ItemHandler		onItemFound;
	
	/// <summary>
	/// Looked up once, when the service is constructed; both hint-stage properties report false
	/// while it has a current holder.
	/// </summary>
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	
	
	/// <summary>
	/// Key under which the profile's puzzles store this round's score.
	/// </summary>
	private string					currentPuzzleInstance       = string.Empty;
    public  static string           lastPuzzleInstance          = string.Empty;

	/// <summary>
	/// getHintableItem tries to avoid choosing this again, while currentHint is returned unchanged
	/// until it is found or ResetCurrentHint clears it.
	/// </summary>
	private RHItem					lastHintUsed				= null;
	private RHItem                  currentHint                 = null;
	
	/// <summary>
	/// Set by outside code; while true, processMisclick does nothing, and setItemFound clears it.
	/// </summary>
	public bool HintWasUsed;
	
	public List<object> foundItems = new List<object>();
	
	private bool									_comboBoostActive;
	
	/// <summary>
	/// Moment the combo timer counts from: the last scored or penalised click, round load, or boost
	/// activation.
	/// </summary>
	private DateTime								lastClick = System.DateTime.Now;
	/// <summary>
	/// Time elapsed since lastClick at the moment of pausing; while paused, getCurrentComboMeter
	/// keeps lastClick this far behind now, so the combo does not decay.
	/// </summary>
	private TimeSpan								PauseTime;
	
	private bool									m_paused;
	
	/// <summary>
	/// One record per scored find or penalised misclick; NumClicks and TimeInTicks read from it.
	/// </summary>
	private List<ClickRecord>						newclickRecords = new List<ClickRecord>();
	
	/// <summary>
	/// counter is the list index at insertion, ticks the DateTime ticks (100 ns each) since the
	/// previous lastClick, and hit is false for misclicks.
	/// </summary>
	private class ClickRecord 
	{
		public Int64 ticks;
		public Int32 counter;
		public bool hit = true;
			
		public ClickRecord(Int32 counter, Int64 ticks,bool hit)
		{ 
			this.counter = counter;
			this.ticks = ticks;
			this.hit = hit;
		}
	}
	
	public int NumFoundItems
	{
		get
		{
			return foundItems.Count;
		}
	}
	
	/// <summary>
	/// Counts remaining single items, stack members included; setItemFound decrements it per find.
	/// </summary>
	public int NumItemsToFind
	{
		get
		{
			return totalnumitems;
		}
	}
	
	/// <summary>
	/// Also restarts the idle clock, so both ShowHintStage properties turn false again.
	/// </summary>
	public void ResetCurrentHint()
	{
		currentHint       = null;
		lastTimeFound     = Time.time;
	}
	
	/// <summary>
	/// Turning the boost on restarts the combo timer from now, so the boosted window starts full.
	/// </summary>
	public bool ComboBoostActive
	{
		set 
		{
			if(value)
			{ 
				lastClick = DateTime.Now; 
			}
			_comboBoostActive = value;
		}
		get
		{
			return _comboBoostActive;
		}
	}

	/// <summary>
	/// Only pausing records the elapsed time; unpausing needs no work, because lastClick has been
	/// kept shifted while paused.
	/// </summary>
	public bool Paused
	{
		set 
		{
			if(value) 
			{
				PauseTime = DateTime.Now.Subtract(lastClick); 
				
			}
			m_paused = value;
		}			
		get 
		{
			return m_paused;
		}
	}
	
	/// <summary>
	/// Time.time of the last find, round load or hint reset; both hint stages measure idle time
	/// from it.
	/// </summary>
	private float					lastTimeFound = 0;
	
	/// <summary>
	/// True after more than 15 seconds without a find while nothing holds exclusivity.
	/// </summary>
	public bool ShowHintStageOne
	{
		get 
		{	
			if ( ( Time.time - lastTimeFound) > 15 && exclusivity.getCurrent() == null ) return true;
			return false;
		}
	}
	
	
	/// <summary>
	/// Same as stage one, with a 30-second threshold.
	/// </summary>
	public bool ShowHintStageTwo
	{
		get 
		{	
			if ( ( Time.time - lastTimeFound) > 30 && exclusivity.getCurrent() == null) return true;
			return false;
		}
	}
	
	private bool hint_tutorial_shown = false;
	private bool showedhintthishob   = false;
	
	/// <summary>
	/// Returns true at most once until setRHogItems or setItemFound resets the flag, and returns
	/// false when nothing is left to find.
	/// </summary>
	public bool ShowHintTutorial()
	{
		if (hint_tutorial_shown == true) return false;
		if (NumItemsToFind == 0) return false;
		showedhintthishob = true;	
		hint_tutorial_shown = true;
		
		string hintText = string.Empty;
		
		foreach(var currentItem in currentItems)
		{
			if (currentItem is RHItem && !foundItems.Contains(currentItem))
			{
				if (hintText != string.Empty)
				{ hintText += ","; }
				hintText += ((RHItem)currentItem).name;
			}
		}
		
		return true;
	}
	
	public bool ShowedHintThisHob
	{
		get { return showedhintthishob; }
	}
	
	public int NumClicks
	{
		get 
		{
			return newclickRecords.Count; 
		}
	}
	
	/// <summary>
	/// Each gap is measured from the previous lastClick, so with no pause or boost in between the
	/// sum is the time from round load to the last recorded click.
	/// </summary>
	public Int64 TimeInTicks
	{
		get
		{
			Int64 totalTicks = 0;
			foreach (ClickRecord cr in newclickRecords)
			{
				totalTicks = totalTicks + cr.ticks;
			}
			return totalTicks;
		}
	}
	
	/// <summary>
	/// Level reached by the last scored find; it is 0 at round start, and getCurrentComboMeter
	/// treats anything below 1 as 1.
	/// </summary>
	private int comboMeter = 0;
	
    /// <summary>
    /// Static sum of COMBO_LEVELS BaseScore over this round's finds, reset by setRHogItems.
    /// </summary>
    private static int basescore=0;
    public static int BaseScore
    {
        get { return basescore; }
    }
	 
	/// <summary>
	/// Single items count 1 and stacks count their member items, so one item plus a stack of 4
	/// gives 5.
	/// </summary>
	private int totalnumitems = 0;
	public int TotalNumItems
	{
		get { return totalnumitems; }
	}
	
	
	/// <summary>
	/// make it so the count of found items reflects what has been
	/// designated in the setting
	/// </summary>
	/// <param name="foundItems"></param>
	internal void setFoundItems( List<object> foundItems )
	{
		// The list is copied, so later finds do not change the caller's list.
		this.foundItems = new List<object>(foundItems) ;
		if ( onListUpdatedFast != null )
            onListUpdatedFast();
	}
	
	
	/// <summary>
	/// Resets the per-round state, then splits the entries by bar capacity: with 5 entries and 3
	/// labels, the first 3 are bound to labels 0 to 2 and the last 2 are backlogged.
	/// </summary>
	internal void setRHogItems( List<object> currentItems, string id)
	{
		currentPuzzleInstance = id;
        Service_RHog.lastPuzzleInstance = id;

		this.currentItems  = new List<object>();
		this.backlogItems  = new List<object>();
		
		
		
		// clear our click history
		newclickRecords.Clear();
		
		lastTimeFound = Time.time;
		
		hint_tutorial_shown = false;
		showedhintthishob   = false;
		
		// The meter and the boost start fresh each round.
		comboMeter = 0;
		// A combo boost lasts for the round it was used in.
		ComboBoostActive = false;
		
		// set our start time to when the hog opens and reset the score
        basescore = 0;
		
		lastClick       = System.DateTime.Now;
		
		int numUIItems = 0;
		
		totalnumitems = 0;
		
		string activeItems = string.Empty;
		
		// the xml has parsed the data into the currentItems array
        foreach ( object parseItem in currentItems )
        {
			if (activeItems != string.Empty)
			{	activeItems += ","; }
			
			if ( parseItem is RHItem )
			{	
				items.Add(((RHItem)parseItem).id);	
				totalnumitems++; 
					
				activeItems += ((RHItem)parseItem).id;
			}
			else if ( parseItem is RHStack )
			{
				items.Add(((RHStack)parseItem).id);	
				// A stack adds all of its members to the count.
				totalnumitems += ((RHStack)parseItem).items.Count; 
			}
			
			// tell the RHog bar the items that it has been identified
			Gui_RHogBar bar =  GuiManager.current.getGui("rhog_bar") as Gui_RHogBar;
			if ( numUIItems < bar.registeredLabels.Count )
			{
				this.currentItems.Add(parseItem);
				bar.registeredLabels[numUIItems].setItem(parseItem);
                numUIItems++;
			}
			else
			{
				backlogItems.Add(parseItem);
			}
			
            
        }
				
	}
	
	/// <summary>
	/// True for an entry bound to the bar, or for a single item inside a bar stack; backlog entries
	/// and their members give false.
	/// </summary>
	public bool validate( object item )
	{
		if ( item == null )
		{
			Debug.Log("Service_RHog unable to validate a null item!");
			return false;
		}
		else if ( currentItems == null )
		{
			Debug.Log("Service_RHog currentItems is null!");
			return false;
		}
		else if ( currentItems.Contains(item) )
		{
			return true;
		}
		else if ( item is RHItem )
		{
			foreach ( object checkItem in currentItems ) 
			{
				if ( checkItem is RHStack && ((RHStack)checkItem).items.Contains((RHItem)item) )
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Marks the whole puzzle as found. Backlog entries are reported as found without scoring, and
	/// single items not found yet go through setItemFound, which scores each one.
	/// </summary>
	public void SetComplete()
	{
		if (backlogItems != null && backlogItems.Count > 0)
		{
		    foreach ( object setHogItem in  backlogItems )
		    {
				foundItems.Add(setHogItem);
                if (onItemFound != null)
                    onItemFound(setHogItem);
		    }
            backlogItems.Clear();
		}
		
		
		if (currentItems != null && currentItems.Count > 0)
		{	
		    foreach ( object setHogItem in  currentItems )
		    {
				if (setHogItem is RHStack )
				{
					RHStack stack =(RHStack)setHogItem;
					// Stack members are marked found directly, without scoring, and the stack
					// moves to foundItems once nothing is left in it.
					foreach ( RHItem item in stack.items )
						if (!stack.foundItems.Contains(item))
							stack.foundItems.Add(item);
					if (stack.getToFindCount() == 0 && !foundItems.Contains(stack))
						addFoundItem(stack);

					if (onListUpdated != null )
						onListUpdated();
				} 
				else if (setHogItem is RHItem && !foundItems.Contains(setHogItem))
				{
					RHItem item = (RHItem)setHogItem;
					setItemFound( item );
				}
				
		    }
			Debug.Log("RHOG Skipped!");
		}
		else
		{
			Debug.Log("No RHOG currently active.");
		}
		// Zeroed last, as setItemFound above decrements it for each single item it finds.
		totalnumitems = 0;
	}
	
	/// <summary>
	/// Reads the combo as decayed to now, logs the gap, sets the meter one level above the decayed
	/// level and adds that level's BaseScore. For example, a meter of 3 that has decayed to 2 gives
	/// comboMeter 3 and adds COMBO_LEVELS[2].BaseScore, while the decayed bonus goes to the profile
	/// score.
	/// </summary>
	private void updateRHogScore( RHItem rHogItem )
	{
		float iPercent = 0;
		int iCombo = 0;
		int iBonus = 0;
		getCurrentComboMeter(ref iPercent, ref iCombo, ref iBonus);
		
		DateTime newTime = DateTime.Now;
		long Diff = (newTime.Ticks - lastClick.Ticks); 
		newclickRecords.Add(new ClickRecord(newclickRecords.Count, Diff, true));

		comboMeter = iCombo + 1;
        Service_RHog.basescore += Constants.COMBO_LEVELS[iCombo].BaseScore;

		myProfileManager.currentProfile.puzzles.addToScore (currentPuzzleInstance,iBonus);
        
		lastClick = newTime;
	}
	
	public Int64 getRHogScore()
	{
		return myProfileManager.currentProfile.puzzles.getInstanceScore (currentPuzzleInstance);
	}

	
	/// <summary>
	/// Spends the time since lastClick level by level. Suppose combo 3, level timers 4 s (level 3)
	/// and 6 s (level 2), and 7 s elapsed: 7 &gt; 4 leaves 3 s at level 2, and 3 &lt; 6 stops, so
	/// bonus = BaseScore[2] + 3000 and percentage = 0.5.
	/// </summary>
	public void getCurrentComboMeter(
			ref float percentage, 
			ref int combo,
			ref int bonus)
	{
		combo = comboMeter;
		
		bonus = 0;
		percentage = 1.0f;
	
		DateTime currentTime = DateTime.Now;
		if (Paused) lastClick = currentTime.Subtract(PauseTime);
		
		// Ticks are 100 ns, so dividing by 10,000,000 gives seconds.
		float span = (currentTime.Ticks - lastClick.Ticks) / (float)10000000;

		if (combo  > Constants.COMBO_LEVELS.Count) combo = Constants.COMBO_LEVELS.Count;
		if (combo  < 1) combo = 1;
		
		// adjust the time for combo boost items
		float timer_adjust = 1.0f;
		if (ComboBoostActive)
		{
			// A boost makes each level's window 2.5 times longer.
			timer_adjust     =   2.5f;   
		}
		
		float timer = (Constants.COMBO_LEVELS[combo].Timer * timer_adjust);
		
		while (span > timer)
		{
			span -= timer;
			combo -= 1;
			if (combo <= 1)
			{
				combo = 1;	
				break;
			}
			timer = (Constants.COMBO_LEVELS[combo].Timer * timer_adjust);
		}
		
		bonus = Constants.COMBO_LEVELS[combo].BaseScore;
		
		// Only levels above 1 earn a time bonus (1000 per remaining second, rounded up); at level
		// 1 the percentage is 0.
		if (combo > 1)
		{
			float percent = timer - span;

			bonus = bonus + (int)Mathf.Ceil((percent * 1000));
			
			percentage = percent / timer;
		}
		else
		{
			percentage = 0;	
		}
		
	}
	
	
	/// <summary>
	/// Decays the meter to now, drops one more level (never below 1), and logs a missed click that
	/// restarts the timer.
	/// </summary>
	public void processMisclick()
	{
		// don't punish for finding 
		if ( ( HintWasUsed ) || (ComboBoostActive) ) return;
		
		// drop one combo level
		
		float iPercent = 0;
		int iCombo = 0;
		int iBonus = 0;
		getCurrentComboMeter(ref iPercent, ref iCombo, ref iBonus);
		
		comboMeter = iCombo;
		if (comboMeter > 1)
		{
			comboMeter -= 1;
		}
		
		DateTime newTime = DateTime.Now;
		long Diff = (newTime.Ticks - lastClick.Ticks); 

		newclickRecords.Add(new ClickRecord(newclickRecords.Count, Diff, false));
		
		lastClick = newTime;
		
	}

	/// <summary>
	/// Callers check the item with validate first. Plays the sound, scores, counts the item down
	/// and resets the hint state; then either the entry itself is moved to found, or the item is
	/// added to the first bar stack that holds it, and that stack is moved once it has nothing left
	/// to find.
	/// </summary>
	internal void setItemFound (RHItem rHogItem)
	{
		if (rHogItem == currentHint) currentHint = null;
		
        AudioClip comboCollect = SoundsManager.requestAudioClip("ui_combo_collect");
        AudioClip itemFound    = SoundsManager.requestAudioClip("ui_item_found");
         
        if (ComboBoostActive)
            Service_Sound.play(comboCollect, SoundType.EFFECT);
        else
            Service_Sound.play(itemFound, SoundType.EFFECT);
			
		updateRHogScore( rHogItem );


		totalnumitems --;

		lastTimeFound = Time.time;
		hint_tutorial_shown = false;
		if (currentItems.Contains(rHogItem))
		{
			addFoundItem (rHogItem);
				
			if (onListUpdated != null )
				onListUpdated();	
				
		}
		else
		{
			foreach ( object checkItem in currentItems ) 
			{
				if ( checkItem is RHStack && ((RHStack)checkItem).items.Contains(rHogItem) )
				{
					RHStack stack = (RHStack)checkItem;
					
					stack.foundItems.Add(rHogItem);
					
					if (stack.getToFindCount() == 0)
						addFoundItem(stack);

					
					if (onListUpdated != null )
						onListUpdated();
					
					break;
				}
			}	
		
		}

		HintWasUsed = false;
	}
	
	/// <summary>
	/// Each label showing this entry as its item or its next item gets the backlog's front entry
	/// queued as its next item, and that entry moves into currentItems.
	/// </summary>
	private void addFoundItem ( object rHogItem )
	{
		foundItems.Add (rHogItem);
		if (onItemFound != null)
            onItemFound(rHogItem);
			
		Gui_RHogBar bar =  GuiManager.current.getGui("rhog_bar") as Gui_RHogBar;
		
		foreach ( UIRHogLabel label in bar.registeredLabels )
		{
			if ( label.item == rHogItem || label.nextItem == rHogItem )
			{
				if ( backlogItems.Count > 0 )
				{
					label.setNextItem( backlogItems[0] );
					currentItems.Add(backlogItems[0]);
					backlogItems.Remove(backlogItems[0]);
				}
			}
		}
	}
	
	internal bool checkItemFound (object item)
	{
		if ( foundItems.Contains(item) )
			return true;
		return false;
	}

	internal bool checkPuzzleActive( string puzzleID )
	{
		Puzzle.Status aStatus = myProfileManager.currentProfile.getPuzzleStatus( puzzleID );
		if (aStatus == Puzzle.Status.STARTED)
			return true;
		else
			return false;
	}
	
	
	/// <summary>
	/// Id of the profile's active puzzle, or empty when there is none.
	/// </summary>
	internal string getNamePuzzleActive( )
	{
		Puzzle aPuzzle = myProfileManager.currentProfile.puzzles.getActivePuzzle ();	
		return ( aPuzzle != null ? aPuzzle.id : string.Empty );
	}
	
	/// <summary>
	/// Found stacks drop out of the copy; partly found stacks remain.
	/// </summary>
	public List<object> getCurrentUnfoundItems()
	{
		List<object> unfoundItems = new List<object>(currentItems);
		
		foreach ( object compareItem in foundItems )
            unfoundItems.Remove(compareItem);
		
		return unfoundItems;
	}

	/// <summary>
	/// Returns the centre of a random unfound entry (location plus half its size); for a stack it
	/// uses a random unfound member. Null when nothing is left.
	/// </summary>
	internal Point2D getHintable()
	{
		List<object> unfoundItems = getCurrentUnfoundItems();
		
		if (unfoundItems.Count > 0)
		{
			int hintNum = GCTools.getRandomInt(0,unfoundItems.Count);

			object findObj = unfoundItems[hintNum];

			if ( findObj is RHItem )
			{
				RHItem hintItem = (RHItem)findObj;

				return hintItem.location + (hintItem.size / 2.0f);
			}
			else if ( findObj is RHStack )
			{
				RHStack hintItem = (RHStack)findObj;
				
				List<RHItem> _nonFoundItems = hintItem.getNonFoundItems();
				
				hintNum = GCTools.getRandomInt(0, _nonFoundItems.Count);
				
				RHItem findItem = _nonFoundItems[hintNum];
				
				return findItem.location + (findItem.size / 2.0f);
			}
		}
		
		Debug.LogError("Failed to find hint for RHog");
		return null;
	}
	
	/// <summary>
	/// Candidates are unfound entries currently held as a label's item. Up to 16 random draws try
	/// to avoid lastHintUsed; if every draw hits it, lastHintUsed is returned again and currentHint
	/// is not set.
	/// </summary>
	internal RHItem getHintableItem()
	{
		if (currentHint != null) return currentHint;
		
		List<object> validItems = new List<object>();
		List<object> unfoundItems = getCurrentUnfoundItems();

        foreach ( UIRHogLabel label in (GuiManager.current.getGui("rhog_bar") as Gui_RHogBar).registeredLabels )
            foreach ( object unfoundItem in unfoundItems )
                if ( label.item == unfoundItem )
                {
                    validItems.Add(unfoundItem);
                    break;
                }

		unfoundItems.Clear();
		
		if (validItems.Count > 0)
		{
			int hintNum = 0;
			object findObj;
			
			for (int i = 0; i < 16; i++)
			{
				hintNum = GCTools.getRandomInt(0,validItems.Count);
				
				findObj = validItems[hintNum];
				
				if ( findObj is RHItem )
				{
					if ((RHItem)findObj != lastHintUsed) 
					{	 currentHint = lastHintUsed = (RHItem)findObj;
						return (RHItem)findObj;
					}
				}
				else if ( findObj is RHStack )
				{
					RHStack hintItem = (RHStack)findObj;
					
					List<RHItem> _nonFoundItems = hintItem.getNonFoundItems();
					
					hintNum = GCTools.getRandomInt(0, _nonFoundItems.Count);
					
					if (_nonFoundItems[hintNum] != lastHintUsed)
					{ currentHint = lastHintUsed = _nonFoundItems[hintNum]; return _nonFoundItems[hintNum]; }
				}
			}	
			return lastHintUsed;
		}
		
		Debug.LogError("Failed to find hint for RHog");
		return null;
	}

	/// <summary>
	/// backlogItems and the counters are left untouched.
	/// </summary>
	internal void forgetAll()
	{
		foundItems.Clear();
		currentItems.Clear();
		items.Clear();
	}
}
