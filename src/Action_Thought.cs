/// <summary>
/// Shows a thought through Game.current.thought, using the text, portrait, side, script, location
/// and speaker read at initialization.
/// </summary>
public class Action_Thought : GCAction
{
	private string text;
	private string script;
	private string portrait;
	private Alignment portraitSide;
	private Point2D location;
	private string speaker;
	
	public override void activate() 
	{
		Game.current.thought( text, portrait, portraitSide, script, location, speaker);
	}
	
	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		text = node.getAttribute("text");
		portraitSide = GCTools.stringToAlignment(node.getAttribute("portrait_side"), Alignment.LEFT);
		script = node.getAttribute("script");
		location = GCTools.csvToPoint(node.getAttribute("location", "0,0"));
		speaker = node.getAttribute("speaker", string.Empty);
		
		string portraitTemp = node.getAttribute("portrait_image");
		if (!string.IsNullOrEmpty(portraitTemp))
		{
			// Keeps the part after the last slash; without a slash, LastIndexOf gives -1, so the
			// whole string stays.
			portrait = portraitTemp.Substring (portraitTemp.LastIndexOf ("/")+1);
			if (string.IsNullOrEmpty(speaker))
			{
				string tempSpeaker = portrait;
				if (tempSpeaker.Contains("_"))
				{
					// Without a speaker attribute, the speaker comes from the portrait name, so
					// "chars/detective_happy" gives portrait "detective_happy" and speaker
					// "detective".
					tempSpeaker = tempSpeaker.Substring(0, tempSpeaker.LastIndexOf("_"));
				}
				
				speaker = tempSpeaker;
			}
		}
	}
}
