/*
 * Holds the objectives and their states and turns them into hints. initalize loads them from the
 * objectives XML, keeps one per priority and sorts them by ascending priority, so getActive and
 * getComplete also return the lowest priority number first. States change through activate,
 * complete and disable, are saved and restored as id-to-int dictionaries, and can be set from
 * server values. attemptHint chooses between a forced objective, an item from Service_RHog while
 * it is active, and the first active objective. It then shows a thought bubble when the hint lies
 * in another scene, or a particle trail from the hint origin to the target widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Objectives {

    /// <summary>
    /// Null until initalize loads the XML successfully; the lookup and state methods iterate it
    /// directly.
    /// </summary>
    public List<Objective> objs;           
	public List<string> usedObjectives = new List<string>();    
	
	private Transform m_rhog_origin;
    private Transform m_quest_origin;
    /// <summary>
    /// Chosen on each call: scenes whose name contains rhog_ use the rhog origin, and all others
    /// use the quest origin.
    /// </summary>
    public Transform hintOrigin
    {
        get
        {
            if (Game.current.currentScene.name.Contains("rhog_"))
                return rhogHintOrigin;
            return questHintOrigin;
        }
    }
    
    public Transform rhogHintOrigin
    {
        get
        {
            // Fetched on first use and cached; Unity's == null is also true for a destroyed
            // transform, which makes it fetch again.
            if (m_rhog_origin == null)
                m_rhog_origin = GuiManager.current.getGui("rhogHintOrigin").transform;
            return m_rhog_origin;
        }
    }
    public Transform questHintOrigin
    {
        get
        {            
            if (m_quest_origin == null)
                m_quest_origin = GuiManager.current.getGui("HintOrigin").transform;
            return m_quest_origin;
        }
    }
    public void initalize()
	{		 						        
		XmlFile xmlFile = new XmlFile("data/xml/objectives");    
		
		if(xmlFile.status)
		{    
			objs = new List<Objective>();
			
			GCXmlNode rootNode = xmlFile.root;	
			foreach(GCXmlNode node in rootNode.children) 
			{
				// The place is one more than the number already accepted, so with no priority
				// attribute the third accepted node gets priority 3, and a rejected node shifts
				// the places of later nodes down by one.
				Objective objective = new Objective(node, objs.Count + 1);

                // Only priority is checked for uniqueness, so two objectives may share an id;
                // getObjective then returns the first, while activate, complete and disable change
                // both.
                if (GetObjectiveByPriority(objective.getPriority()) == null)
                {
                    objs.Add(objective);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Objectives> WARNING: The Objective " + objective.getId() + " cannot be added, as its priority already exists in the list!!");
                }
			} 		

            // List.Sort is not stable, but equal priorities were already kept out above.
            SortObjectives(objs);
		}
		else
			UnityEngine.Debug.LogWarning("Objectives not found!");		
	}
    
    /// <summary>
    /// Id of an objective whose hint attemptHint shows instead of its usual choice; it is cleared
    /// once that hint is shown.
    /// </summary>
    public string nextHintForced = string.Empty;
	
    public void SortObjectives(List<Objective> objectiveList)
    {
        objectiveList.Sort(objComparison);
    }

	private int objComparison(Objective o1, Objective o2) {
		if (o1.getPriority() > o2.getPriority())
			return 1;
		if (o1.getPriority() < o2.getPriority())
			return -1;
		return 0;
	}

    public Objective GetObjectiveByPriority(int priority)
    {
        foreach (Objective os in objs)
        {
            if (os.getPriority() == priority)
            {
                return os;
            }
        }

        return null;
    }

	/// <summary>
	/// Orders higher priority numbers first, the reverse of objComparison.
	/// </summary>
	private static int compareObjectivePriorities(Objective a, Objective b)
	{
		if (a.getPriority() < b.getPriority())
			return 1;
		if (a.getPriority() > b.getPriority())
			return -1;
		return 0;
	}

	/// <summary>
	/// Builds a new list, so sorting it leaves objs untouched; index 0 is the active objective with
	/// the lowest priority number.
	/// </summary>
	public List<Objective> getActive()
	{
		List<Objective> activeObjectives = new List<Objective>();
		
		foreach(Objective o in objs) 
		{		
			if(o.isActive() == true) 		
				activeObjectives.Add(o);						
		}

        SortObjectives(activeObjectives);
        return activeObjectives;
	}
	
	public List<Objective> getComplete()
	{
		List<Objective> completeObjectives = new List<Objective>();
		
		foreach(Objective o in objs) 
		{		
			if(o.isComplete() == true) 		
				completeObjectives.Add(o);						
		}

        SortObjectives(completeObjectives);
        return completeObjectives;
	}	
		
	/// <summary>
	/// Writes each objective's state as its int (INACTIVE 0, ACTIVE 1, COMPLETE 31) keyed by id;
	/// Add throws if the dictionary already holds one of the ids.
	/// </summary>
	internal void getData(ref Dictionary<string, int> objectiveData)
	{	
		if(objs.Count > 0)  {
			foreach(Objective q in objs) {
                objectiveData.Add(q.getId(), (int)q.state);  
			}
		}
	}
	
	/// <summary>
	/// Restores only the ids found in the dictionary, through setObjective, so a stored 31 becomes
	/// COMPLETE, while a stored -1 advances the current state by one step.
	/// </summary>
	internal void addData(ref Dictionary<string, int> objectiveData)
	{			
		if(objs.Count > 0) {
			foreach(Objective o in objs) {
				if(objectiveData.ContainsKey(o.getId())) {
					o.setObjective(objectiveData[o.getId()]);  					
				}
			}
		}
	}

    /// <summary>
    /// Returns true only when a hint was shown and its objective id was not already in
    /// used_objectives; the scene's hintUsed is called first, whatever the outcome.
    /// </summary>
    internal bool attemptHint(bool forceHint)
    {
        bool eventUsed = true;
        Game.current.currentScene.hintUsed();

        // IMPORTANT
        // this checks to see if the hint has been forced by an action, otherwise it will just ping off the next hint listed.
        // you can perform your action checks to update the hint at the global client.
        // example of how to do this, if the player has to defeat a boss, the boss fight close function could check to see if a particular boss completion has happened
        // if it has, it sets the nextHintForced string to the objective name in the xml.
        // an example situation would be in VG scene: 6 for notus 3 where defeating the boss after reading the role slot message is NOT intuitive. there is no large warning with arrows pointing at the boss to attract the players attention which makes it clickable right away. this ensures its done right away instead of a random wait. 
        if (!string.IsNullOrEmpty(nextHintForced))
        {                        
            // Looked up through the current profile's objectives, not this list; an unknown id
            // returns false and leaves nextHintForced set, so the next attempt tries it again.
            Objective o = myProfileManager.currentProfile.objectives.getObjective(nextHintForced);
            if (o == null)
            {
                return false;
            }
                                                
            // An objective that was already used still gets its hint shown; only the return value
            // becomes false.
            if (myProfileManager.currentProfile.getUserProperty("used_objectives").Contains(nextHintForced))
            {
                eventUsed = false;
            }
            else
            {
                myProfileManager.currentProfile.setUserProperty("used_objectives", nextHintForced);
            }

            // hintLocation is expected to be "sceneNumber,widgetPath". If the comma is missing,
            // locationParts[1] throws, and if hintLocation is null, Split throws.
            List<string> locationParts = new List<string>(o.hintLocation.Split(new char[] { ',' }));
            // For example, with CurrentInstance x and hintLocation 6,door, the hint counts as
            // local only when the scene id is x/scene_6, and door is the widget path looked up
            // there.
            if (Game.current.currentScene.id == Game.current.CurrentInstance + "/scene_" + locationParts[0])  		
			{
				Widget wd = Game.current.currentScene.getWidgetByPathSafe(locationParts[1]);
				
				if  (wd != null) 
				{
                    // A widget whose parent SubScene is not ActiveEnabled gets the trail pointed
                    // at that SubScene; in every other case it points at the widget.
                    if (wd.getParent() is SubScene && wd.getParent().ActiveEnabled)
                    {
                        createParticle(wd);
                    }
                    else if (wd.getParent() is SubScene && !wd.getParent().ActiveEnabled)
                    {
                        createParticle(wd.getParent());
                    }
                    else
                    {
                        createParticle(wd);
                    }
																			 					
					Analytics.lastHintUsed = nextHintForced;
                    // Cleared only after a hint is shown, so when the widget is missing the forced
                    // id stays for the next attempt.
                    nextHintForced = string.Empty;
				    
                    if (eventUsed) return true;
                    else return false;
                }
                else return false;
			}
			else
			{
                // From another scene only the text can be shown; an objective with no hintText
                // gives no hint and keeps nextHintForced.
                if (!string.IsNullOrEmpty(o.hintText))
                {
                    Service_Sound.play(SoundsManager.requestAudioClip("ui_hint"), SoundType.EFFECT);
                    Game.current.thought(o.hintText, o.portrait, o.portraitSide, string.Empty, new Point2D(), string.Empty);

                    Analytics.lastHintUsed = nextHintForced;
                    nextHintForced = string.Empty;

                    if (eventUsed) return true;
                    else return false;
                }
                else return false;
			}

        }
        else if (Service.get<Service_RHog>().isActive)
		{
            // While Service_RHog is active, its hintable item replaces objective hints.
            if (doRhogHint())
            {
                return true;
            }
        }
		else if (doObjectiveHint())
        {
            return true;
        }
        return false;
    }

    private bool doObjectiveHint()
    {
        // Uses only active[0], the active objective with the lowest priority number, and splits
        // hintLocation the same way as attemptHint to choose between text and trail.
        List<Objective> active = this.getActive();
        if (active.Count > 0 )
        {
            // ASSUMPTION: theres nothing preventing multiple objectives from being active, therefore, pick the first one.  this might be a
            //             bad assumption in the future...
            
            List<string> locationParts = new List<string>(active[0].hintLocation.Split(new char[] { ',' })); 
                               
           	// Outside the hint's scene, a thought bubble shows the text with the objective's
           	// portrait, side and speaker.
           	if (Game.current.currentScene.id != Game.current.CurrentInstance + "/scene_" + locationParts[0])  		{                
                Game.current.thought(active[0].hintText, active[0].portrait, active[0].portraitSide, string.Empty, new Point2D(), active[0].speaker);
                Service_Sound.play(SoundsManager.requestAudioClip("ui_hint"), SoundType.EFFECT);

                Analytics.lastHintUsed = active[0].getId();
                // The hint is already on screen here; a used id only makes the method return
                // false, and a new id is passed to setUserProperty for used_objectives.
                if (myProfileManager.currentProfile.getUserProperty("used_objectives").Contains(Analytics.lastHintUsed))
                    return false;
                else
                    myProfileManager.currentProfile.setUserProperty("used_objectives", Analytics.lastHintUsed);
                return true;
			}
			else
			{
				Widget wd = Game.current.currentScene.getWidgetByPathSafe(locationParts[1]);
				
				// A missing widget returns false before anything is recorded.
				if  (wd != null) 
				{				    
                    if (wd.getParent() is SubScene && wd.getParent().ActiveEnabled)
                    {
                        createParticle(wd);
                    }
                    else if (wd.getParent() is SubScene && !wd.getParent().ActiveEnabled)
                    {
                        createParticle(wd.getParent());                      
                    }
                    else
                    {                        
                        createParticle(wd);
                    }
																			                    
                    Analytics.lastHintUsed = active[0].getId();
                    if (myProfileManager.currentProfile.getUserProperty("used_objectives").Contains(Analytics.lastHintUsed))
                        return false;
                    else
                        myProfileManager.currentProfile.setUserProperty("used_objectives", Analytics.lastHintUsed);
                    return true;
                }
                else return false;
			}
        }

        return false;
    }

    /// <summary>
    /// Plays the hint sound and, when the HintTrail prefab loads, starts a particle on the GUI
    /// Particles layer that runs from the hint origin to the target in screen space. Without the
    /// prefab the target is still located, so a subscene may still close and a FlourishableItem
    /// still shows itself.
    /// </summary>
    private void createParticle(Widget whatToFind)
    {
        Service_Sound.play(SoundsManager.requestAudioClip("ui_hint"), SoundType.EFFECT);
        GameObject hint = myBundleManager.loadPrefabFromAssetBundle("PreFabs/HintTrail");
        HideHintParticle particle = null;
        if (hint != null)
        {
            particle = UnityEngine.Object.Instantiate(hint).GetComponent<HideHintParticle>();
            particle.name = "(Particle) " + whatToFind.name;
            particle.gameObject.layer = LayerMask.NameToLayer("GUI Particles");
        }
        
        Vector3 whereToFind = new Vector3();
        if (whatToFind is SubScene)
        {
            // A SubScene target uses its own hintLocation with y negated, taken through the
            // current scene's transform to world space and then to screen space.
            whereToFind.x = whatToFind.hintLocation.x;
            whereToFind.y = -whatToFind.hintLocation.y;
            whereToFind = Game.current.gameCamera.cachedCamera.WorldToScreenPoint(Game.current.currentScene.transform.TransformPoint(whereToFind));
        }
        else
        {
            Rect hintingArea = whatToFind.getMouseArea();
            // Other widgets aim at the centre of their mouse area, offset from their local
            // position with y subtracted, the same flip as in the SubScene branch.
            whereToFind.x = whatToFind.transform.localPosition.x + hintingArea.center.x;
            whereToFind.y = whatToFind.transform.localPosition.y - hintingArea.center.y;
            if (whatToFind.getParent() is SubScene)
            {
                var subsceneParent = whatToFind.getParent() as SubScene;
                whereToFind = subsceneParent.LocalToScreen(whereToFind);
            }
            else
            {
                // Outside a SubScene, the point goes through the parent's transform and the game
                // camera, and the current subscene is closed.
                whereToFind = Game.current.gameCamera.cachedCamera.WorldToScreenPoint(whatToFind.transform.parent.TransformPoint(whereToFind));
                Game.current.currentScene.closeCurrentSubscene();
            }

            if (whatToFind is FlourishableItem)
                ((FlourishableItem)whatToFind).showWhereIAm();
        }

        if (particle != null)
        {
            Vector3 whereOrigin = Vector3.zero;
            // The origin is projected with the camera that renders its layer; with no origin, the
            // trail starts at screen zero.
            if (hintOrigin != null)
            {
                Camera cam = NGUITools.FindCameraForLayer(hintOrigin.gameObject.layer);
                whereOrigin = cam.WorldToScreenPoint(hintOrigin.transform.position);
            }
            whereOrigin.z = 10;
            whereToFind.z = 10;
            particle.setupHintParticle(whereOrigin, whereToFind);
        }       
    }

    private bool doRhogHint()
    {
        // Takes the item Service_RHog offers for hinting and resets its current hint before
        // pointing the trail at that item.
        RHItem item = Service.get<Service_RHog>().getHintableItem();
        Service.get<Service_RHog>().ResetCurrentHint();
        return doRhogHint(item);
    }

    public bool doRhogBombHint()
    {
        RHItem item = Service.get<Service_RHog>().getHintableItem();
        return doRhogBombHint(item);
    }
    
    /// <summary>
    /// Succeeds only when there is an item and InstantCollect returns true; the use is then logged
    /// against obj_bomb_hint and HintWasUsed is set.
    /// </summary>
    public bool doRhogBombHint(RHItem item)
    {
        if (item != null && item.InstantCollect())
        {
            Analytics.ItemUsedEvent(myProfileManager.currentProfile.inventory.getItemByName("obj_bomb_hint"), item.id);
            Service.get<Service_RHog>().HintWasUsed = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// A null item returns false and has no effect.
    /// </summary>
    public bool doRhogHint(RHItem hintable)
    {
        if (hintable != null)
        {            
            createParticle(hintable);
            Service.get<Service_RHog>().HintWasUsed = true;
            Analytics.ItemUsedEvent(myProfileManager.currentProfile.inventory.getItemByName("obj_spyglass_hint"), hintable.id);
            return true;
        }
        return false;
    }

    internal void activate(string objectiveID)
    {
        activate(objectiveID, 1);
    }

    /// <summary>
    /// With initialState 1, only an INACTIVE objective becomes ACTIVE, so ACTIVE and COMPLETE
    /// objectives stay as they are; any other value goes to setObjective, where -1 advances one
    /// step and 0 resets to INACTIVE.
    /// </summary>
    internal void activate(string objectiveID, int initialState)
    {
        foreach (Objective o in objs)
        {
            if (o.getId() == objectiveID)
            {
                if (initialState == 1)
                {
                    switch (o.state)
                    {
                        case Objective.ObjectiveState.INACTIVE:
                            o.activateObjective();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // assuming no checks.. this is for initialize only.
                    o.setObjective(initialState);
                }
            }
        }
    }

    /// <summary>
    /// INACTIVE and ACTIVE objectives both become COMPLETE; any other state, COMPLETE included, is
    /// left as it is.
    /// </summary>
    internal void complete(string objectiveID)
    {
        foreach (Objective o in objs)
        {
            if (o.getId() == objectiveID)
            {
                switch (o.state)
                {
                    case Objective.ObjectiveState.INACTIVE:
                        o.completeObjective();
                        break;
                    case Objective.ObjectiveState.ACTIVE:
                        o.completeObjective();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Every state other than INACTIVE is reset to INACTIVE.
    /// </summary>
    internal void disable(string objectiveID)
    {
        foreach (Objective o in objs)
        {
            if (o.getId() == objectiveID)
            {
                if (o.state != Objective.ObjectiveState.INACTIVE)
                {
                    o.disableObjective();
                }
            }
        }
    }

    /// <summary>
    /// Accepts the names INACTIVE, ACTIVE and COMPLETE or a number, which is cast straight to the
    /// state; any other string leaves the objective unchanged, and unknown ids are ignored.
    /// </summary>
    public void InitializeObjectiveFromServer(string id, string state)
    {
        Objective o = getObjective(id);
        if (o != null)
        {
            if (state == "INACTIVE")
            {
                o.StateInitialize(Objective.ObjectiveState.INACTIVE);
            }
            else if (state == "ACTIVE")
            {
                o.StateInitialize(Objective.ObjectiveState.ACTIVE);
            }
            else if (state == "COMPLETE")
            {
                o.StateInitialize(Objective.ObjectiveState.COMPLETE);
            }
            else
            {
                // if not one of the normal states, try to parse out the number
                long tmpStateVal = 0;
                bool ret = GCTools.TryParseInt64(state, out tmpStateVal);
                if(ret)
                    o.StateInitialize(tmpStateVal);
                else
                {
					tmpStateVal = 2;
                }                    
            }
        }
    }

    public void InitializeObjectiveFromServer(string id, long s)
    {
        Objective o = getObjective(id);
        if (o != null)
        {
            o.StateInitialize(s);
        }
    }

    internal Objective getObjective(string objectiveID)
    {
        foreach (Objective o in objs)
        {
            if (o.getId() == objectiveID)
            {
                return o;
            }
        }

        return null;
    }

}
