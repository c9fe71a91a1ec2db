/// <summary>
/// Shows or hides one widget, or each widget of a comma-separated list, found by path in the owning
/// scene, with value defaulting to true.
/// </summary>
public class Action_SetWidgetVisible : GCAction 
{
	public string widgetID;
	public bool visibilityToSet;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.widgetID = node.getAttribute("widget");
		visibilityToSet = GCTools.stringToBool(node.getAttribute("value"), true);
	}
	
	public override void activate() 
	{
		base.activate();
		if (widgetID.Contains(","))
		{
			foreach (string id in GCTools.csvToStringList(widgetID))
			{
				attemptToSetVisible(id);
			}
		}
		else
		{
			attemptToSetVisible(widgetID);
		}
	}

	private void attemptToSetVisible(string itemToVisible)
	{
		// A missing widget logs an error and is skipped, leaving any other listed widgets
		// unaffected.
		if (!scene.getWidgetByPath(itemToVisible))
		{
			UnityEngine.Debug.LogError("Couldn't find widget '" + itemToVisible + "'");
			return;
		}
		
		scene.getWidgetByPath(itemToVisible).visible = visibilityToSet;
		
		// Fading widgets also have their alpha and fade state set to match at once: 1 when shown
		// and 0 when hidden.
		if (scene.getWidgetByPath(itemToVisible) is FadingWidget)
		{
			FadingWidget fw = (FadingWidget)scene.getWidgetByPath(itemToVisible);
			
			if (visibilityToSet)
			{
				fw.setAlpha(1.0f);
				fw.alphaVal = 1.0f;
				fw.fadeFlag = true;
			}
			else
			{
				fw.setAlpha(0.0f);
				fw.alphaVal = 0.0f;
				fw.fadeFlag = false;
			}
		}
	}
}
