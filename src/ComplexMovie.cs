using System;
using System.Collections.Generic;
using UnityEngine;

public class ComplexMovie : GhostGameWidget
{
    public int currentStage = 0;
    public int stageToPlayTo = 0;
    private float nextStageTimer = 0;
    private bool bLooping = false;
    private List<Stage> stages = new List<Stage>();
    private bool canPlay = true;

    public ComplexMovie() : base() { }
    
    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        foreach (GCXmlNode child in node.getChildren("stage"))
        {
            stages.Add(new Stage(child));
        }

        // Set the initial stage
        if(stages.Count > 0)
        {
            setStage(0);
        }
        // By default the movie plays up to the last stage; with no stages this is -1.
        stageToPlayTo = stages.Count - 1;

        bLooping = GCTools.stringToBool(node.getAttribute("looping"));
    }

    public override void postInit()
    {
        base.postInit();
        // Playback starts only if autoplay was set.
        canPlay = autoplay;
        // makes sure the movie doesn't fastforward after a pause.
        Game.current.onGamePaused += current_onGamePaused;
        Game.current.onGameUnPaused += current_onGameUnPaused;
    }

    public override void cleanup()
    {
        base.cleanup();

        stages.Clear();
        stages = null;

        // makes sure the movie doesn't fastforward after a pause.
        Game.current.onGamePaused -= current_onGamePaused;
        Game.current.onGameUnPaused -= current_onGameUnPaused;
    }

    public void setStage(int stageIndex)
    {
        if(stageIndex < 0 || stageIndex >= stages.Count)
        {
            Debug.LogError("Complex movie '" + id + "' tried to go to stage " + stageIndex + ", which doesn't exist");
            return;
        }

        currentStage = stageIndex;

        // Going to a stage never lowers the play target.
        if (stageToPlayTo < stageIndex)
            stageToPlayTo = stageIndex;

        setSprite(stages[currentStage].spriteName);
        nextStageTimer = stages[currentStage].frameDelay;

        // A stage with no script attribute may hold null, which differs from the empty string
        // checked here.
        if (stages[currentStage].script != string.Empty)
        {
            Game.current.currentScene.playScript(stages[currentStage].script);
        }

    }
    private void nextStage()
    {
        // Advances one stage while the target is ahead; at the target it wraps to 0 only when
        // looping.
        if (stageToPlayTo > currentStage)
        {
            setStage(currentStage + 1);
        }
        // This is mainly for attract mode loops... though it will technically
        // work for non-attract loops any time it happens... 
        else if (bLooping)
        {
            setStage(0);
        }
    }
    private void movieComplete()
    {
        if (bLooping)
        {
            setStage(0);
        }
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);

        if (!canPlay || Game.current.gameIsPaused)
            return;

		if (!visible || !ActiveEnabled)
			return;
	
        // Each stage shows for its duration before the next one.
        if (bLooping || stageToPlayTo > currentStage)
        {          
            if (GCTools.approachValue(ref nextStageTimer, 0, deltaTime))
            {
                nextStage();
            }
        }
    }

    public void playToStage(int stage)
    {
        stageToPlayTo = stage;
        canPlay = true;
    }

    protected override List<string> getSaveDataProperties()
    {
        List<string> properties = base.getSaveDataProperties();

        properties.Add("stageToPlayTo");
        properties.Add("currentStage");

        return properties;
    }

    /// <summary>
    /// After a load the saved stage is shown again, without running its script.
    /// </summary>
    public override void postApplyState()
    {
        base.postApplyState();
        if (currentStage < stages.Count)
            setSprite(stages[currentStage].spriteName);
    }

    private class Stage
    {
        // The texture to use
        public string spriteName;

        // Determines the center of the texture
        public Point2D offset;

        // Determines how long this stage lasts (in seconds)
        public float frameDelay;

        // The script to run when we get to this stage
        public string script;

        // Determines whether or not the movie is looping
        public bool loop = false;

        public Stage(GCXmlNode node)
        {
            loop = GCTools.stringToBool(node.getAttribute("loop","false"));
            string textureAttr = node.getAttribute("texture");
            // Keeps only the part after the last "/", e.g. "a/b/door" becomes "door".
            spriteName = textureAttr.Substring(textureAttr.LastIndexOf("/")+1);
            offset = GCTools.csvToPoint(node.getAttribute("offset"));
            frameDelay = GCTools.stringToFloat(node.getAttribute("duration"), 0);
            script = node.getAttribute("script");
        }
    }

    internal void cutToStage(int value)
    {
        // Sets the target first so setStage does not leave it behind the new stage.
        stageToPlayTo = value;
        setStage(value);
    }

    internal void incrementStage()
    {
        // On the last stage the target stays there.
        if (currentStage < stages.Count - 1)
            playToStage(currentStage + 1);
    }

    internal void startPlaying()
    {
        canPlay = true;
    }

    internal void stopPlaying()
    {
        canPlay = false;
    }

    internal bool isPlaying()
    {
        return canPlay;
    }
    private void current_onGameUnPaused()
    {
        resume();
    }

    private void current_onGamePaused()
    {
        pause();
    }

}
