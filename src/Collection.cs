using System;
using System.Collections.Generic;

/// <summary>
/// An exhibit of the hub, read from data/xml/collections. Level and lastCollectionTime belong to
/// the profile, which sets and saves them. A levelled exhibit is full, ready to collect, once
/// its hours have passed since it was last collected.
/// </summary>
public class Collection : ItemCollection
{
	public static List<Collection> collections = new List<Collection>();

	public int Level;
	public DateTime lastCollectionTime = DateTime.Now;
	public int Hours;

	public Collection(GCXmlNode node) : base(node)
	{
		Hours = GCTools.stringToInt(node.getAttribute("hours", "4"));
	}

	public DateTime FullTime
	{
		get { return lastCollectionTime.AddHours(Hours); }
	}

	public bool IsFull
	{
		get { return Level > 0 && FullTime <= Main.ServerTimestamp; }
	}

	public static void InitializeCollections()
	{
		collections = new List<Collection>();
		XmlFile file = new XmlFile("data/xml/collections");
		if (file.status)
		{
			foreach (GCXmlNode node in file.root.getChildren("collection"))
				collections.Add(new Collection(node));
		}
	}

	public static Collection GetCollection(string id)
	{
		foreach (Collection c in collections)
		{
			if (c.ID == id)
				return c;
		}
		return null;
	}

	public static void ScheduleCollectionNotification()
	{
		foreach (Collection c in collections)
		{
			if (c.Level > 0 && !c.IsFull)
				NotificationManager.ScheduleLocalNotification(c.ID, c.FullTime);
		}
	}
}
