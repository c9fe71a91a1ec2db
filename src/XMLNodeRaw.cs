/*
 * Holds a parsed element as a Hashtable and resolves '>'-separated paths through it. The typed
 * getters return null when the object found is of another type.
 */
using System;
using System.Collections;

public class XMLNodeRaw : Hashtable
{
	public XMLNodeRaw() : base()
	{
	}
	
	public XMLNodeList GetNodeList(string path)
	{
		return this.GetObject(path) as XMLNodeList;
	}
	
	public XMLNodeRaw GetNode(string path)
	{
		return this.GetObject(path) as XMLNodeRaw ;
	}
	
	public string GetValue(string path)
	{
		return this.GetObject(path) as string;
	}
	
	/// <summary>
	/// Path steps alternate tag names and list indexes: "a&gt;0&gt;b&gt;1&gt;_text" takes list a,
	/// its item 0, list b, its item 1, and returns that node's text. A missing key returns null,
	/// and a path ending on a name returns the whole list.
	/// </summary>
	private object GetObject(string path)
	{
		string[] paths = path.Split('>');
		
		XMLNodeRaw node = this;
		XMLNodeList nodeList = null;
		bool inList = false;
		object obj;
		
		for (int pos=0;pos<paths.Length;pos++)
		{
			if (inList)
			{
				node = (XMLNodeRaw)nodeList[int.Parse(paths[pos])];
				
				obj = node;
				inList = false;
			}
			else
			{
				obj = node[paths[pos]];
		
				if (obj is ArrayList)
				{
					nodeList = (XMLNodeList)obj;
					inList = true;
				}
				else
				{
					return obj;
				}
			}
		}
		if (inList)
			return nodeList;
		else
			return node;
	}

}
