/// <summary>
/// Finds the JewelryBoxPuzzle child named by puzzleID once at initialization, logging an error if
/// none matches, and randomizes it with the iterations count on activation.
/// </summary>
public class Action_RandomizeLocks : GCAction
{
	private JewelryBoxPuzzle puzzle;
	private int iterations;
	
	public override void initialize(Scene scene, GCXmlNode node)
	{
		base.initialize(scene, node);
		puzzle = scene.getChild(node.getAttribute("puzzleID")) as JewelryBoxPuzzle;
		iterations = GCTools.stringToInt(node.getAttribute("iterations"));
		if (puzzle == null)
		{
			UnityEngine.Debug.LogError("Can not find puzzle \"" + node.getAttribute("puzzleID") + "\" in scene \"" + scene.id);
		}
	}
	
	public override void activate()
	{
		base.activate();
		puzzle.Randomize(iterations);
	}
}
