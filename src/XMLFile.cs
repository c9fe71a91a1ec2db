/*
 * Loads an XML document by name or from a TextAsset, parses it with XMLParser into nested
 * hashtables, and converts those into a tree of GCXmlNode objects under root. GCXmlNode offers
 * lookups of children by name or by "id" attribute, and of attributes with an empty-string or
 * default fallback. For a name, the text is sought first through Resources.Load and then through
 * myBundleManager's asset bundle loader. status turns true once parsing has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class GCXmlNode
{
	public string name;
	public string text;
	public Dictionary<string,string> attributes=new Dictionary<string,string>();
	public List<GCXmlNode> children=new List<GCXmlNode>();

	public GCXmlNode() 
	{
		
	}	
	
	public List <GCXmlNode> getChildren()
	{
		return children;
	}

	/// <summary>
	/// A missing attribute returns an empty string, the same result as one that is present but
	/// empty. The two-argument overload also uses the default for an empty value.
	/// </summary>
	public string getAttribute(string name)
	{
		if (attributes.ContainsKey(name))
		{
			return attributes[name];
		}
		return string.Empty;
	}
	
	public string getAttribute(string name, string defaultValue)
	{
		if (attributes.ContainsKey(name) && attributes[name]!=string.Empty)
		{
			return attributes[name];
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Returns a new list, unlike getChildren(), which hands back the live children list.
	/// </summary>
	public List<GCXmlNode> getChildren(string name)
	{
		List<GCXmlNode> returnList=new List<GCXmlNode>();
		foreach (GCXmlNode childNode in children)
		{
			if (childNode.name==name)
			{
				returnList.Add(childNode);
			}
		}
		return returnList;
	}
	
	public GCXmlNode getChild(string name){
		foreach (GCXmlNode childNode in children){
			if (childNode.name==name){
				return childNode;
			}
		}
		Debug.LogError("Couldn't find '"+name+"' as a child of '"+this.name+"'");
		return null;
	}
	
	/// <summary>
	/// A child without an id attribute reads as an empty string, so asking for an empty id returns
	/// the first such child.
	/// </summary>
	public GCXmlNode getChildByID(string id)
	{
		foreach (GCXmlNode childNode in children)
		{
			if (childNode.getAttribute("id")==id)
			{
				return childNode;
			}
		}
		Debug.LogError("Couldn't find '"+id+"' as a child of '"+name+"'");
		return null;
	}
	
	/// <summary>
	/// Same search as getChild, but returns null without logging an error.
	/// </summary>
	public GCXmlNode getChildSafe(string name)
	{
		foreach (GCXmlNode childNode in children)
		{
			if (childNode.name==name)
			{
				return childNode;
			}
		}
		return null;
	}
	
	public bool hasChild(string name)
	{
		foreach (GCXmlNode childNode in children)
		{
			if (childNode.name==name)
			{
				return true;
			}
		}
		return false;
	}
	public bool hasAttribute(string attributeName)
	{
		bool ourReturn = false;
		if (attributes.ContainsKey(attributeName))
		{
			ourReturn=true;
		}
		return ourReturn;
	}
	
}

public class XmlFile {
	
	string filename = string.Empty;
	
	public GCXmlNode root;
	public bool status=false;



	/// <summary>
	/// If neither source finds the file, the error is logged and the object keeps root null and
	/// status false.
	/// </summary>
	public XmlFile (string theFile)
	{
		filename= theFile;
		string buffer = null;
		if (!source_getTextAsset(filename,ref buffer)){
			if(!source_getTextFile(filename, ref buffer)){
				Debug.LogError("Xml file not found: '"+filename+"'");
				return;
			}

			processXml(buffer);
		   return;}

			processXml(buffer);
	}
	
	public XmlFile(TextAsset Asset){
		filename=Asset.name;
		string buffer =Asset.text;		
		processXml(buffer);		
	}
	
	/// <summary>
	/// The parser's top-level hashtable holds a "_text" string plus one list per document-level tag
	/// name. The first list met while enumerating its keys supplies the root, which is that list's
	/// first element.
	/// </summary>
	void processXml(string text){
		XMLParser parser = new XMLParser();
		XMLNodeRaw rawRoot = parser.Parse(text);
		foreach (string key in rawRoot.Keys)
		{
			if (rawRoot[key] is XMLNodeList)
			{
				root = processNode((XMLNodeRaw)((XMLNodeList)rawRoot[key])[0]);
				break;
			}
		}
		status=true;
	}
	
	/// <summary>
	/// Hashtable key order decides the order of children with different tag names. Children that
	/// share a name keep document order because they come from one XMLNodeList. An attribute key is
	/// the raw key with every '@' removed.
	/// </summary>
	GCXmlNode processNode(XMLNodeRaw data)
	{
		GCXmlNode node = new GCXmlNode();
		foreach (string key in data.Keys)
		{
			if (key == "_name")  { node.name = replaceChars((string)data[key]);}
			if (key.Contains("@"))
			{
				string attributeKey = key.Replace("@", string.Empty);
				node.attributes.Add(attributeKey, replaceChars((string)data[key]));
			}
			if (key == "_text")  { node.text = replaceChars((string)data[key]);}
			if (data[key] is XMLNodeList)
			{
				foreach (XMLNodeRaw childNode in (XMLNodeList)data[key])
				{
					node.children.Add(processNode(childNode));
				}
			}
		}
		return node;
	}
	
	
	/// <summary>
	/// Decodes the five predefined XML entity references, because the parser copies names, text and
	/// attribute values without decoding them.
	/// </summary>
	string replaceChars(string input)
	{
		if (input.Contains("&amp;"))
		{
			input = input.Replace("&amp;","&");
		}
		if (input.Contains("&lt;"))
		{
			input = input.Replace("&lt;","<");
		}
		if (input.Contains("&gt;"))
		{
			input = input.Replace("&gt;",">");
		}
		if (input.Contains("&quot;"))
		{
			input = input.Replace("&quot;","\"");
		}
		if (input.Contains("&apos;"))
		{
			input = input.Replace("&apos;","'");
		}
		return input;
	}
	
	/// <summary>
	/// Writes the node and, recursively, every descendant depth-first to the Unity log.
	/// </summary>
	public void lognode(GCXmlNode node)
	{
		Debug.Log("Logging node");
		Debug.Log("name = "+node.name);
		Debug.Log("text = "+node.text);
		Debug.Log("<attributes> ");
		foreach (string attName in node.attributes.Keys)
		{	
			Debug.Log(attName+" = "+node.attributes[attName]);
		}
		Debug.Log("</attributes> ");
		
		Debug.Log("<children>");
		foreach (GCXmlNode child in node.children)
		{
			lognode(child);
		}
		Debug.Log("</children>");
	}

	
	static bool source_getTextAsset(string filename, ref string buffer)
	{
		TextAsset textAsset = null;
		textAsset = (TextAsset) Resources.Load(filename);
		
		if (textAsset == null) 
		{
			return false;
		}
		else
		{
			buffer = textAsset.text;
			return true;
		}
	}
	
	static bool source_getTextFile(string filename,ref string buffer)
	{
		TextAsset result=myBundleManager.loadXmlFromAssetBundle(filename);
		if (result!=null)
		{
			buffer=result.text;
			return true;
		}
		return false;
	}
}
