/*
 * Holds one episode read from an XML node: its ID, costs, prerequisites, reward drop, display data
 * and links. Completed is the only property that can change after construction.
 */
using System;
using System.Collections.Generic;

public class EpisodeData
{
	public static class Status
	{
		public const int UNLOCKED = 1;
	}

	#region Exposed Properties
	public string ID
	{
		get { return m_id; }
	} private string m_id;
	
	public int Cost
	{
		get { return m_cost; }
	} private int m_cost = 5;
	
	public int DiamondCost
	{
		get { return m_diamondcost; }
	} private int m_diamondcost = 5;

	public bool Completed
	{
		get { return m_completed; }
		set { m_completed = value; }
	} private bool m_completed;
	
	public List<string> prereqs = new List<string>();
	
	public string Drop
	{
		get { return drop; }
	} private string drop;
	
	public string Image
	{
		get { return image; }
	} private string image;
	
	public string Description
	{
		get { return description; }
	} private string description;

	public int PublishID
	{
		get { return publishID; }
	} private int publishID;
	
	public bool Locked
	{
		get { return locked; }
	} private bool locked;
	
	public string FirstSceneID
	{
		get { return firstSceneID; }
	} private string firstSceneID = string.Empty;
	
	public string ExhibitID
	{
		get { return exhibitID; }
	} private string exhibitID = string.Empty;
	
	public string NextExhibitID
	{
		get { return m_nextExhibit; }
	} private string m_nextExhibit = string.Empty;
	#endregion
	
	public EpisodeData(GCXmlNode initNode)
	{
		m_id = initNode.getAttribute("id");
		// A missing cost or diamondcost attribute falls back to "5", matching the field defaults.
		m_cost = GCTools.stringToInt(initNode.getAttribute("cost", "5"));
		m_diamondcost = GCTools.stringToInt(initNode.getAttribute("diamondcost", "5"));
		
		if (initNode.attributes.ContainsKey("prerequisites"))
		{
			// The prerequisite IDs are split on commas with empty entries dropped, so "a,,b"
			// yields the two IDs a and b.
			string[] ePrereqs = initNode.getAttribute("prerequisites").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string prereq in ePrereqs)
				prereqs.Add(prereq);
		}
		drop = initNode.getAttribute("drop");
		image = initNode.getAttribute("image");
		description = initNode.getAttribute("description");
		// A missing publish_link_id also falls back to 5.
		publishID = GCTools.stringToInt(initNode.getAttribute("publish_link_id", "5"));
		// The episode is unlocked unless the locked attribute parses as true.
		locked = GCTools.stringToBool(initNode.getAttribute("locked", "false"));
		firstSceneID = initNode.getAttribute("start_scene");
		exhibitID = initNode.getAttribute("exhibit");
		m_nextExhibit = initNode.getAttribute("next_exhibit");
	}
}
