/*
 * An ArrayList of XMLNodeRaw, used both for same-named children and as the parser's stack.
 */
using System.Collections;

public class XMLNodeList : System.Collections.ArrayList
{
	public XMLNodeList() : base()
	{
	}
	
	public XMLNodeRaw Pop()
	{
		XMLNodeRaw n=null;
	    n = (XMLNodeRaw)this[Count-1];
	    this.Remove(n);
		    
		return n;
	}
	
	public int Push(XMLNodeRaw item)
	{
	  this.Add(item);
	  return this.Count;
	}
}
