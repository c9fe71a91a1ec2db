/*
 * Forced single-use activator that calls activate whenever its OneShot trigger reports true during
 * localUpdate.
 */
using UnityEngine;

public class Activator_GuiEntry : Activator
{
	private OneShot entryActivation = new OneShot();
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode(node);
		singleUse = true;
	}

	public override void localUpdate (float deltaTime)
	{
		if (entryActivation.trigger())
		{
			activate();
		}
	}
}
