/*
 * The jewelry-box puzzle: it resolves its lock widgets by id in postInit. Each move turns the
 * chosen lock and its linked lock one step clockwise, and the completion script plays once every
 * lock shows its unlocked state. Randomize makes random moves to scramble the locks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq; 

public class JewelryBoxPuzzle : GhostGameWidget
{
	bool Solved = false;
	string completionScript;
	List<JewelryBoxLock> Locks = new List<JewelryBoxLock>();

	List<string> lockIDs = new List<string>();
	
	public override void initFromXmlNode(GCXmlNode node)
	{
		base.initFromXmlNode (node);
		
		completionScript = node.getAttribute( "script" );

		foreach (GCXmlNode lockID in node.getChildren("lock"))
		{
			lockIDs.Add(lockID.getAttribute("id"));
		}
	}
	
	public override void postInit()
	{
		base.postInit ();

		JewelryBoxLock __lock;
		foreach (string __lockID in lockIDs)
		{
			// Ids that resolve to nothing, or to a widget that is not a JewelryBoxLock, are left
			// out of Locks.
			__lock = scene.getChild(__lockID) as JewelryBoxLock;

			if (__lock != null)
			{
				Locks.Add(__lock);
			}
		}
	}

	public JewelryBoxLock GetLock(string lockID)
	{
		foreach (JewelryBoxLock __lock in Locks)
		{
			if (__lock.id == lockID)
			{
				return __lock;
			}
		}
		return null;
	}

	public void CycleLocks(string lockID, bool randomize)
	{


		// Once solved, further moves are ignored.
		if (!Solved)
		{
			JewelryBoxLock target = GetLock(lockID);
			// Both the chosen lock and the lock named by its LinkedLock turn clockwise by one.
			target.CycleLock(true);
			JewelryBoxLock _linked = GetLock(target.linkedLockID);
			_linked.CycleLock(true);
			// Scrambling moves skip the win check, so Randomize never plays the completion script.
			if (!randomize)
			{
				if (CheckState())
				{
					Game.current.currentScene.playScript(completionScript);
					Solved = true;
				}
			}
		}

	}

	public bool CheckState()
	{
		int Corrects = 0;
		foreach (JewelryBoxLock __lock in Locks)
		{
			if (__lock.index == __lock.unlockedIndex)
			{
				Corrects++;
			}
		}

		if (Corrects == Locks.Count)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Makes num random moves, then scrambles again whenever the result happens to be solved.
	/// </summary>
	public void Randomize(int num)
	{
		for(int i = 0; i < num;i++)
		{
			CycleLocks(Locks[GCTools.getRandomInt(0, Locks.Count)].id, true);
		}
		
		if (CheckState()){
			Randomize(num);
		}
	}
}
