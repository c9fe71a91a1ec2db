using System;
using UnityEngine;

public class Objective {
					
	/// <summary>
	/// COMPLETE is 31 and not 2; setObjective(-1) steps from ACTIVE straight to it.
	/// </summary>
	public enum ObjectiveState {						
		INACTIVE = 0,		
		ACTIVE = 1,
		COMPLETE = 31
	}
	
	private string id;
	private int priority = 1;
	private ObjectiveState _state;
	
	public string journalText, journalLink;
	public string hintLocation, hintText;
	public string portrait;
    public Alignment portraitSide;
 	public string speaker;

    public Objective(GCXmlNode initNode, int place)
	{
		id = initNode.getAttribute("id");
		// If the priority attribute is missing, the objective's place in the list is its priority.
		priority = GCTools.stringToInt(initNode.getAttribute("priority", place.ToString()));

		journalText = initNode.getAttribute("journal_text");
		journalLink = initNode.getAttribute("journal_link");

        hintLocation = initNode.getAttribute("hint_location");
        hintText = initNode.getAttribute("hint_text");
        speaker = initNode.getAttribute("speaker",string.Empty);

        string portraitImage = initNode.getAttribute("portrait_image");
        if (!string.IsNullOrEmpty(portraitImage))
        {
            // Keeps only the part after the last slash. For example, "chars/anna_happy" becomes
            // "anna_happy".
            portrait = portraitImage.Substring(portraitImage.LastIndexOf("/") + 1);
            // if speaker is undefined set it to the image
            if (string.IsNullOrEmpty(speaker))
            {
                string portraitName = portrait;
                //this should cut out the _happy or _sad etc to get the character name. but speaker name should be specifically defined in the objective xml. but whatever.
                if (portraitName.Contains("_"))
	                portraitName = portraitName.Substring(0, portraitName.LastIndexOf("_"));
                speaker = portraitName;
            }
        }
        portraitSide = GCTools.stringToAlignment(initNode.getAttribute("portrait_side"), Alignment.LEFT);

	}

	public ObjectiveState state { get { return _state; } }

	public int getPriority() {
		return priority;
	}

	public string getId()
	{
		return id;
	}
	
	public bool isActive()
	{
		bool ret = false;
		
		if(state == ObjectiveState.ACTIVE) ret = true;
		
		return ret; 
	}
	
	public bool isComplete()
	{
		bool ret = false;
		
		if(state == ObjectiveState.COMPLETE) ret = true;
		
		return ret; 
	}
	
	public void disableObjective()
	{		
		_state = Objective.ObjectiveState.INACTIVE;
	}
	
	public void activateObjective()
	{
		_state = Objective.ObjectiveState.ACTIVE;
	}
	
	public void completeObjective()
	{		
		_state = Objective.ObjectiveState.COMPLETE;
	}
	
	public void setObjective(int value)
	{		
		// -1 means move to the next state. Any other value is cast straight to the state,
		// including values that have no name in the enum.
		if (value == -1) value = (this.state == ObjectiveState.ACTIVE) ? (int)ObjectiveState.COMPLETE : (int)this.state + 1;
		
		_state = (ObjectiveState)value;
	} 

    public void StateInitialize(ObjectiveState s)
    {
        _state = s;
    }

    public void StateInitialize(long s)
    {
        // The value is cast without any check, so a number from the server that is not a named
        // state is stored as it is.
        _state = (ObjectiveState)s;
    }
}
