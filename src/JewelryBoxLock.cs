/*
 * A lock dial that cycles through sprite states listed as child nodes in XML, wrapping at both
 * ends. The sprite is applied in localUpdate only after the index changes, and unlockedIndex is
 * the state JewelryBoxPuzzle treats as solved.
 */
using System.Collections.Generic;
using UnityEngine;

public class JewelryBoxLock : GhostGameWidget
{
	public int index;
	bool indexChanged = false;
	public int unlockedIndex;
	public string linkedLockID;

	List<string> textureStrings = new List<string>();

	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode (node);

		index = GCTools.stringToInt( node.getAttribute( "CurrentState" ));
		// Forces the starting state's sprite to be applied on the first update.
		indexChanged = true;

		linkedLockID = node.getAttribute("LinkedLock");
		unlockedIndex = GCTools.stringToInt( node.getAttribute( "UnlockedState" ));
		
		foreach (GCXmlNode state in node.getChildren("state"))
		{
			textureStrings.Add( GCTools.getSpriteNameFromTextureName(state.getAttribute( "texture" )));
		}
	}

	public void CycleLock(bool clockwise)
	{

		if (clockwise)
		{
			index++;
		}
		else
		{
			index--;
		}

		// Wraps in both directions. With 3 states, clockwise from 2 gives 0, and counterclockwise
		// from 0 gives 2.
		if (index >= textureStrings.Count)
		{
			index = 0;
		}

		if (index < 0)
		{
			index = textureStrings.Count -1;
		}

		indexChanged = true;
	}

	public override void localUpdate(float deltaTime)
	{
		base.localUpdate (deltaTime);

		if (indexChanged)
		{
			setSprite( textureStrings[index] );

			indexChanged = false;
		}
	}
}
