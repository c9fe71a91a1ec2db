using UnityEngine;


/**
 * Use this to forcibly change what the objective will show when a player
 * asks for a hint.
 * 
 * Because hints are based on "paths", it's easy to mess with the concrete
 * mapping between a path and the user interface. We can add a hint here that
 * causes the given objective's HINTS array to be ignored during the next
 * hint sequence. (The CURRENT array will still be checked first.)
 * 
 * After a hint is done, the forced hint goes away; we just show whatever we
 * would have shown come hint time.
 */ 
public class Action_ForceHint : GCAction
{
    // what hint location should we force?
    private string hintLocation = string.Empty;

    public Action_ForceHint()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        // Read from the "objective" attribute; an empty string is stored when the attribute is
        // absent.
        this.hintLocation = node.getAttribute("objective", string.Empty);
    }

    public override void activate()
    {
        base.activate();
        // Only the most recent forced value is kept, so a later ForceHint replaces an earlier one.
        myProfileManager.currentProfile.objectives.nextHintForced = hintLocation;
    }

}
