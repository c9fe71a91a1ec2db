/*
 * Activates when the subSceneOpened hook reports a sub-scene whose id equals the subscene
 * attribute.
 */
using System;

//------------------------------------------------------------------------------
public class Activator_SubSceneOpened : Activator
//------------------------------------------------------------------------------
{
	private string subSceneID = string.Empty;
	
	//------------------------------------------------------------------------------
	public override void initFromXmlNode(GCXmlNode node)
	//------------------------------------------------------------------------------
	{
		base.initFromXmlNode(node);
		subSceneID = node.getAttribute("subscene");
	}

	//------------------------------------------------------------------------------
	public override void subSceneOpened(SubSceneBase subScene)
	//------------------------------------------------------------------------------
	{
		base.subSceneOpened(subScene);
		
		// An empty subscene attribute matches every sub-scene; otherwise the ids must be equal.
		// The field's string.Empty initializer is overwritten at init by the attribute that is
		// read.
		if (subScene.id == subSceneID || subSceneID == string.Empty)
		{
			activate();
		}
	}
}
