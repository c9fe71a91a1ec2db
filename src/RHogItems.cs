/*
 * Runs a hidden-object round. RHItem widgets are collected by a click without a drag or by
 * InstantCollect, and each collection is reported to Service_RHog through setItemFound. RHogBase
 * gathers its child items and XML stacks at init, moves stacked items from the random pool into
 * their RHStack, builds one RHPuzzleInstance per puzzle node, and in postInit trims the pool and
 * activates the first instance the service reports as active. RHogBase calls RHPuzzleInstance.win,
 * which completes the puzzle, rolls loot and opens the congrats box, once its onItemFound handler
 * sees every current item found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RHItem : FlourishableItem
{
	private Service_RHog rhog = Service.get<Service_RHog> ();
	public string       stackID;
	protected Service_Scripting scriptService = Service.get<Service_Scripting> ();
	protected string    script;
	/// <summary>
	/// mouseDown refuses the item once isTriggered is set, and both collection paths need trigger()
	/// to succeed.
	/// </summary>
	private OneShot flourishSwitch = new OneShot();
	private string bombParticleID = "Particles/BombEffect";

	protected int       m_difficulty;
	public int          Difficulty { get { return m_difficulty; } }
	
	public override void initFromXmlNode( GCXmlNode node )
	{
		isClickable = true;
		base.initFromXmlNode( node );
		stackID = node.getAttribute( "stack" );
		script = node.getAttribute( "script", string.Empty );
		m_difficulty = int.Parse( node.getAttribute( "difficulty", "0" ) );
		NGUITools.AddWidgetCollider(gameObject);
	}
	
	/// <summary>
	/// Set by an accepted mouseDown and cleared by any drag, so only a press and release without
	/// movement collects the item.
	/// </summary>
	private bool clicked;
	public override bool mouseDown( Point2D mouseLoc )
	{
		// The conditions short-circuit from left to right, so base.mouseDown and the map hit test
		// run only for items the service validates.
		if( !flourishSwitch.isTriggered && rhog.validate( this ) && base.mouseDown( mouseLoc ) && isPointWithinMap(getLocalMouseLocation(mouseLoc)) )
		{
			clicked = true;
			return true;
		}
		return false;
	}
	
	public override void mouseDrag( Vector2 delta )
	{
		clicked = false;
		base.mouseDrag( delta );
	}
	
	public override void mouseUp( Point2D mouseLoc )
	{
		// The release point must also fall within the item's map, so pressing on the item and
		// releasing elsewhere does not collect it.
		if( clicked && isPointWithinMap(getLocalMouseLocation(mouseLoc)) && flourishSwitch.trigger () )
		{
			beginItemCollect();
		}
		clicked = false;
		
		base.mouseUp( mouseLoc );
	}

	public void DoHighlightEffect()
	{
		if ( rhog.currentItems.Contains(this) )
		{
            Service_Sound.play( SoundsManager.requestAudioClip( "ui_sonar_ping" ), SoundType.EFFECT );
			GameObject pingPrefab = myBundleManager.loadPrefabFromAssetBundle("particles/Radar/RadarPing_Small_Prefab");
			if ( pingPrefab != null )
			{
				Instantiate( pingPrefab, this.gameObject.transform.position, this.gameObject.transform.rotation );
			}
			showWhereIAm();
		}	
	}

	/// <summary>
	/// Collects without a click. When its prefab loads, a bomb particle spawns at the item's
	/// transform, then the normal collection runs. Returns false if the service rejects the item or
	/// the guard refuses it.
	/// </summary>
	public bool InstantCollect()
	{
		if( rhog.validate( this ) && flourishSwitch.trigger () )
		{
			GameObject particle = null;
			GameObject bombPrefab = myBundleManager.loadPrefabFromAssetBundle(bombParticleID);
			
			if (bombPrefab != null)
			{
				particle = Instantiate(bombPrefab, transform.position, transform.rotation);
				particle.name = "RHOG Collect Particle " + this.name;
				particle.layer = LayerMask.NameToLayer("Particles");
			}
			beginItemCollect();
			return true;
		}
		return false;
	}
	
	public override void localUpdate(float deltaTime)
	{
		base.localUpdate(deltaTime);
	}
	
	/// <summary>
	/// Reports the find to the service first, then flourishes, spawns the collect particle, runs
	/// the item's script and resets the click monitor's counters.
	/// </summary>
	private void beginItemCollect()
	{	
		rhog.setItemFound(this);
		flourish(1f);
		
		GameObject particle = null;
		
		GameObject particlePrefab;
		if(Service.get<Service_RHog>().ComboBoostActive)
		{
			particlePrefab = myBundleManager.loadPrefabFromAssetBundle("particles/ComboCollectionEffect");
		}
		else
			particlePrefab = myBundleManager.loadPrefabFromAssetBundle("PreFabs/CollectionParticle/CollectionParticle_Prefab");
		
		if (particlePrefab != null)
		{
			particle = Instantiate(particlePrefab);
			particle.name = "RHOG Collect Particle " + this.name;
			particle.layer = LayerMask.NameToLayer("Particles");
		}
		else
		{
			Debug.LogError("Missing 'PreFabs/CollectionParticle/CollectionParticle_Prefab' particle!!!");
		}

		if (script != string.Empty)
		{
			scriptService.runScript( script );
		}
		
		if (particle != null)
		{
			if (alignment == Alignment.CENTER)
			{
				particle.transform.position = this.gameObject.transform.position;
			}
			else
			{
				// A non-centred item offsets the particle by half its size, right and down. For a
				// 100 by 60 item the particle lands 50 right of and 30 below its position.
				particle.transform.position = this.gameObject.transform.position + new Vector3(size.x /2,-size.y /2);
			}
		}
		Gui_Cursor.instance.clickMonitor.resetCounters();
		if( Gui_Cursor.instance.clickMonitor.showingPenaltyHelp )
		{
			Gui_Cursor.instance.clickMonitor.closeByRHItem = true;
		}
	}
	
	
	// Below are overridden methods from FlourishableItems
	protected override List<string> getSaveDataProperties()
	{
		// Drops alpha and visible from the saved properties, so this item's save data neither
		// writes nor restores them.
		List < string > properties = base.getSaveDataProperties();
		if( properties.Contains( "alpha" ) ) properties.Remove( "alpha" );
		if( properties.Contains( "visible" ) ) properties.Remove( "visible" );
		return properties;
	}
}


/// <summary>
/// Orders RHItems and RHStacks together by id with string.Compare. Any object that is not an RHItem
/// is read as an RHStack.
/// </summary>
public class RHogItemAlphabetizer : IComparer<object>
{
    public int Compare(object x, object y)
    {
        string itemOne = "";
        string itemTwo = "";
        if (x is RHItem) itemOne = (x as RHItem).id;
        else itemOne = (x as RHStack).id;
        if (y is RHItem) itemTwo = (y as RHItem).id;
        else itemTwo = (y as RHStack).id;
        return string.Compare(itemOne, itemTwo);
    }
}

/// <summary>
/// A named group of RHItems whose stack attribute equals its id. RHogBase.populateStack fills
/// items.
/// </summary>
public class RHStack
{
	
	public string id;
	public string nonPluralID;
	public List< RHItem > items = new List< RHItem >();
	public List< RHItem > foundItems = new List< RHItem >();

	public RHStack( GCXmlNode node )
	{
		id = node.getAttribute( "id" );
		nonPluralID = node.getAttribute( "non_plural" );
	}
	
	public int Difficulty { get { return items.Count > 0 ? items[0].Difficulty : 0; } }

	internal string getCurrentText( ref int itemsToFind )
	{
		itemsToFind = getToFindCount();
		// Uses the plural id when two or more items remain, otherwise nonPluralID. With 3 items
		// and 1 found, 2 remain and id is returned; with 2 found, 1 remains and nonPluralID is
		// returned.
		return (itemsToFind >= 2 ? id : nonPluralID);
	}
	
	public int getToFindCount()
	{
		return items.Count - foundItems.Count;
	}
	
	public List< RHItem > getNonFoundItems()
	{
		List < RHItem > items = new List < RHItem >( this.items );
		foreach( RHItem item in foundItems )
		{
			items.Remove( item );
		}
		return items;
	}
}

/// <summary>
/// Holds one puzzle node's id, its scripts, its random item count and the ids that must appear in
/// the round. Building it already restarts a puzzle whose profile status is STARTED.
/// </summary>
public class RHPuzzleInstance
{
	public int          randomObjectCount;
	public string       id;
	public string scriptID;
	public string		preScriptID;
	public List < string > guaranteedObjects = new List < string >();

	public RHPuzzleInstance( GCXmlNode node )
	{
		id = node.getAttribute( "id" );
		Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName( id );
		if( puzzle == null )
		{
			Debug.Log ("Well, crapola");
		}
		scriptID = node.getAttribute("script");
		preScriptID = node.getAttribute("pre_script");

		// alt_random_set takes precedence over random_set when present and non-empty. Either one
		// defaults to 0.
		if (!string.IsNullOrEmpty(node.getAttribute("alt_random_set")))
		{
			randomObjectCount = GCTools.stringToInt( node.getAttribute( "alt_random_set", "0" ));
		}
		else
		{
			randomObjectCount = GCTools.stringToInt( node.getAttribute( "random_set", "0" ));
		}
		
		// in all-items mode we don't want to randomly add 
		// any items since they will all be used.
		if (Constants.ALL_RHOG_ITEMS_MODE)
		{
			randomObjectCount = 0;
		}
		
		int count = 0;
		foreach( GCXmlNode child in node.getChildren( "item" ) )
		{
			// Only the first randomObjectCount item children are guaranteed. With random_set 3 and
			// five item nodes, the first three ids are kept; in all-items mode the count is 0, so
			// none are.
			if( count <= randomObjectCount - 1 )
			{
				guaranteedObjects.Add( child.text );
				count++;
			}
		}
		
		if( puzzle != null && puzzle.status == Puzzle.Status.STARTED )
		{
			Main.SetHOB( id );
			puzzle.Replay();
		}
	}
	
	/// <summary>
	/// Called by RHogBase.win after the service is deactivated. Ranked puzzles keep their status.
	/// Every found puzzle reports the finish, saves, and rolls loot from the drop table of the rank
	/// level at StartRanking.
	/// </summary>
	internal void win()
	{
		Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName( id );

		if( puzzle != null )
		{
			if( !puzzle.RankedPuzzle ) puzzle.status = Puzzle.Status.COMPLETED;
			Service_RHog rhog = Service.get<Service_RHog>();
			Main.FinishHOB( id, puzzle.InstanceScore, rhog.NumFoundItems );
			myProfileManager.currentProfile.SaveProfile();
			Service_Loot lootService = Service.get<Service_Loot>();
			string dropTableId = puzzle.RankLevels[puzzle.StartRanking].Drop;
            // While _first_crate_play is 0 and the profile holds no mat_stone, this crate uses a
            // different drop table. Setting the var limits that to one time.
            if( puzzle.id  == "rhog_crate_2" && myProfileManager.currentProfile.getItem( "mat_stone" ).Quantity == 0 && myProfileManager.currentProfile.getVar( "_first_crate_play" ) == 0 )
			{
				dropTableId = "rhog_crate_2_0" ;
				myProfileManager.currentProfile.setVar( "_first_crate_play", 1 );
			}
			Service_Loot.LootResult lootResult = lootService.Loot( dropTableId );
			// The pre-script runs after the loot roll and before the congrats box opens.
			if (!string.IsNullOrEmpty(preScriptID))
			{
				Service.get< Service_Scripting >().runScript(preScriptID);
			}
			Analytics.HobCompleteEvent(puzzle, lootResult, dropTableId);
			Service_CongratsBox congratsBox = Service.get<Service_CongratsBox>();
			congratsBox.scriptID = scriptID;
			congratsBox.FoundItems = lootResult.Items;
            congratsBox.NCurrency = lootResult.NCurrency;
            congratsBox.PCurrency = lootResult.PCurrency;
			congratsBox.activate();
		}
	}
}

public class RHogBase : GhostGameWidget
{
	public Service_RHog rhog = Service.get<Service_RHog> ();

	public List< RHStack > stacks = new List< RHStack >();
	public List< RHPuzzleInstance > instances = new List< RHPuzzleInstance >();
	/// <summary>
	/// Holds the stacks and unstacked items eligible for the random draw. Stacked items leave it in
	/// populateStack, and found or guaranteed ones leave it in trimRandomPool.
	/// </summary>
	public List<object> randomItemPool = new List<object>();
	public List<object> currentItems = new List<object>();
	public List<object> foundItems = new List<object>();
	public List<object> allItems = new List<object>();
	
	private RHPuzzleInstance activeInstance;
	
	public override void initFromXmlNode (GCXmlNode node)
	{
		isClickable = true;
		base.initFromXmlNode (node);
		
		depth = 0;
		
		tmpNode = node;
		
		rhog.onItemFound += new Service_RHog.ItemHandler( rhog_onItemFound );

		if( size.isZero() )
		{
			size = new Point2D( 1280, 800 );
		}
		
		// Stacks enter the pool before the child items are scanned, so populateStack can then move
		// each stacked item out of the pool and into its stack.
		foreach( GCXmlNode entry in node.getChildren( "stack" ) )
		{
			RHStack stack = new RHStack( entry );
			stacks.Add( stack );
			randomItemPool.Add( stack );
			allItems.Add(stack);
		}
		
		setupRHogStructures();
	}
	
	//We can all trust that this will execute after ALL the map HOG stuff
	//finishes initializing and is anchored in the Scene.
	public override void postInit ()
	{
		base.postInit ();
		
		// Trimming has to come before activation, because the random draw in activateInstance
		// reads the pool.
		trimRandomPool();
		
		findInstanceToActivate();

		if( Game.current.gameCamera != null )
		{
			if( Game.current.gameCamera.eventReceiverMask.value != 0 ) Game.current.gameCamera.eventReceiverMask.value = 0;
		}
	}

	/// <summary>
	/// Activates only the first instance the service reports as active. The instances checked
	/// before it are logged as not started.
	/// </summary>
	private void findInstanceToActivate()
	{
		if( activeInstance == null )
		{
			foreach( RHPuzzleInstance instance in instances )
			{
				if( rhog.checkPuzzleActive( instance.id ) )
				{
					activateInstance( instance );
					break;
				}
				Debug.Log( instance.id + " not started ..." );
			}
		}
		else
		{
			Debug.LogError( "We have an activeInstance?!?" );
		}
	}
	
	private void trimRandomPool()
	{
		//really remove the "found items" from the random pool,
		//so you never see them once they're ghosted.
		foreach( object item in allItems )
		{
			if( foundItems.Contains( item ) )
			{
				randomItemPool.Remove( item );
			}
			else
			{
				//do a check so we remove anything guarenteed by one of the instances
				//anywhere that those instances.
				foreach( RHPuzzleInstance instance in instances )
				{
					// An id guaranteed by any instance leaves the pool, so a guaranteed item
					// cannot also be drawn at random.
					if( instance.guaranteedObjects.Contains( getObjectID( item ) ) )
					{
						randomItemPool.Remove( item );
					}
				}
			}
		}
	}
	
	public static string getObjectID( object o )
	{
		if( o is RHItem ) return (o as RHItem).id;
		if( o is RHStack ) return (o as RHStack).id;
		return string.Empty;
	}

	void rhog_onItemFound( object item )
	{
		// A repeated report of the same item is ignored, so win can only follow a new find.
		if ( ! foundItems.Contains( item ) )
		{
			foundItems.Add( item );
			
			if ( allCurrentItemsFound() )
			{
				win();
			}	
		}
	}
	
	private bool DragActive;
	private bool ClickSuccessful;
	
	public override bool mouseDown(Point2D mouseLoc)
	{
		// Clicks reach child items only while the click monitor's cooldown is zero. Outside combo
		// boost, an unsuccessful click is added to the monitor.
		if( Gui_Cursor.instance.clickMonitor.coolDownTimer == 0 )
		{
			ClickSuccessful = base.mouseDown( mouseLoc );
		}
		if( !rhog.ComboBoostActive && !ClickSuccessful ) Gui_Cursor.instance.clickMonitor.addClick();
		return ClickSuccessful;
	}
	public override void mouseDrag(UnityEngine.Vector2 delta)
	{
		base.mouseDrag(delta);
	}
	public override void mouseUp(Point2D mouseLoc)
	{
		base.mouseUp(mouseLoc);
		// A release that follows a press no child accepted counts as a misclick.
		if( !ClickSuccessful && !DragActive ) rhog.processMisclick();
		DragActive = false;
	}
	
	
	
	private void win()
	{
		rhog.deactivate();
		
		// activeInstance is cleared before RHPuzzleInstance.win runs, so afterwards
		// findInstanceToActivate sees no active instance.
		RHPuzzleInstance instance = activeInstance;
		activeInstance = null;
		
		instance.win();
	}

	private void setupRHogStructures()
	{
		foreach( Widget child in children )
		{
			if( child is RHItem )
			{
				randomItemPool.Add( child );
				allItems.Add(child);
			}
		}
		
		foreach( RHStack stack in stacks )
		{
			populateStack( stack );
		}
		
		if( tmpNode != null && tmpNode.hasChild( "puzzle" ) )
		{
			foreach( GCXmlNode node in tmpNode.getChildren( "puzzle" ) )
			{
				instances.Add( new RHPuzzleInstance( node ) );
			}
		}
		else
		{
			Debug.Log("WHAT THE SCREAMING HELL");
		}
	}
	
	/// <summary>
	/// Builds currentItems only when the list is empty, so a list that already has items is handed
	/// to the service unchanged.
	/// </summary>
	private void activateInstance( RHPuzzleInstance inst )
	{
		activeInstance = inst;
		if( currentItems.Count == 0 )
		{
			foreach( string id in inst.guaranteedObjects )
			{
				// Stays true until the id matches a stack or an item inside a stack, in which case
				// the whole stack is added. Otherwise a direct child with that id is added.
				bool isGuarenteed = true;
				
				//determine if the item is guarenteed, and if its a stack or not.
				if( stacks.Count > 0 )
				{
					foreach( RHStack stack in stacks )
					{
						if( stack.id == id )
						{
							currentItems.Add( stack );
							isGuarenteed = false;
						}
						
					}
					
					if( isGuarenteed )
					{
						foreach( RHStack stack in stacks )
						{
							foreach( RHItem item in stack.items )
							{
								if( item.id == id )
								{
									currentItems.Add( stack );
									isGuarenteed = false;
								}
							}
						}
					}
				}
				
				if( isGuarenteed && getChild( id ) != null )
				{
					currentItems.Add( getChild( id ) as RHItem );
				}
			}
			
			// determine how many more items we need to add
			int rank = myProfileManager.currentProfile.puzzles.getRanking( inst.id );
			// A count of 6 or less becomes 6 plus the rank, and the pool size caps the result. For
			// example, random_set 3 at rank 2 gives 8, and with three guaranteed items five more
			// are drawn.
			if( inst.randomObjectCount <= 6 && !Constants.ALL_RHOG_ITEMS_MODE ) inst.randomObjectCount = 6 + rank;
			if( inst.randomObjectCount >= randomItemPool.Count ) inst.randomObjectCount = randomItemPool.Count;
			if( !Constants.ALL_RHOG_ITEMS_MODE )
			{
				int numItemsToAdd = inst.randomObjectCount - currentItems.Count;
				int mirror_bonus = 4;
				// These are the caps per difficulty. At rank 2 the caps for difficulties 1, 2 and
				// 3 are 4, 4 and 0, so no difficulty 3 item is drawn; at rank 5 they are 4, 4 and
				// 3.
				int bling_bonus = Mathf.Min( 2 + rank, 4 );
				int glitter_bonus = Mathf.Max( rank - 2, 0 );
				
				// A rejected pick is never acceptable later, so each pick leaves the candidates and
				// the loop ends when the pool has no acceptable item left.
				List<object> candidates = new List<object>( randomItemPool );
				for( int i = 0; i < numItemsToAdd && candidates.Count > 0; i++ )
				{
					object selectedItem = null;
					int pickItem = GCTools.getRandomInt( 0, candidates.Count );
					selectedItem = candidates[pickItem];
					candidates.RemoveAt( pickItem );
					int difficulty = 0;
					if( selectedItem is RHItem ) difficulty = (selectedItem as RHItem).Difficulty;
					else if( selectedItem is RHStack ) difficulty = (selectedItem as RHStack).Difficulty;
					
					switch( difficulty )
					{
						case 1:
							// A rejected pick undoes the increment, so only accepted picks count
							// toward numItemsToAdd.
							if( currentItems.Contains( selectedItem ) || mirror_bonus == 0 ) i--;
							else
							{
								currentItems.Add( selectedItem );
								mirror_bonus--;
							}
							break;
							
						case 2:
							if( currentItems.Contains( selectedItem ) || bling_bonus == 0 ) i--;
							else
							{
								currentItems.Add( selectedItem );
								bling_bonus--;
							}
							break;
							
						case 3:
							if( currentItems.Contains( selectedItem ) || glitter_bonus == 0 ) i--;
							else
							{
								currentItems.Add( selectedItem );
								glitter_bonus--;
							}
							break;
							
						default:
							if( currentItems.Contains( selectedItem ) ) i--;
							else
							{
								currentItems.Add( selectedItem );
							}
							break;
					}
				}
			}
			else
			{
				foreach( object item in randomItemPool )
				{
					currentItems.Add( item );
				}
			}
		}
		// Runs whether or not items were just built. The service gets the current and found lists
		// and is then activated.
		rhog.setRHogItems( currentItems, inst.id );
		rhog.setFoundItems( foundItems );
		rhog.activate();
	}

	/// <summary>
	/// Returns true when currentItems is empty.
	/// </summary>
	public bool allCurrentItemsFound()
	{
		foreach( object item in currentItems )
		{
			if( !foundItems.Contains( item ) )
			{
				return false;
			}
		}
		return true;
	}

	private GCXmlNode tmpNode;
	
	private void populateStack( RHStack stack )
	{
		// Loops over a copy, because matching items are removed from randomItemPool inside the
		// loop.
		foreach( object pooled in new List< object >(randomItemPool) )
		{
			if( pooled is RHItem )
			{
				RHItem item = (RHItem)pooled;
				if( item.stackID == stack.id )
				{
					randomItemPool.Remove( item );
					stack.items.Add( item );
				}
			}
		}
	}
	
	public override void cleanup()
	{
		base.cleanup();

		// Any exception from unsubscribing is swallowed, so cleanup always goes on to deactivation
		// and clearing the lists.
		try
		{ 
			rhog.onItemFound -= rhog_onItemFound;
		}
		catch
		{
		
		}
		
		rhog.deactivate();
		
		rhog.forgetAll();
		foundItems.Clear();
		currentItems.Clear();
		allItems.Clear();
		randomItemPool.Clear();

	}
}
