/// <summary>
/// Parses XML text character by character with a state machine into nested XMLNodeRaw hashtables.
/// Each element gets "_name", "_text", "@"-prefixed attribute keys and, for each child tag name, an
/// XMLNodeList of children. Parse resets every state field first, so one instance can be reused.
/// The parents stack tracks open elements: an opening tag pushes the current node, and a closing
/// tag or "/&gt;" pops it. Processing instructions and comments are skipped, and CDATA is appended
/// to text unchanged. The returned root is a synthetic node holding document-level elements under
/// their names.
/// </summary>
public class XMLParser
{
	public XMLParser()
	{
	}
	
	bool inElement		= false;
	bool collectNodeName  = false;
	bool collectAttributeName = false;
	bool collectAttributeValue = false;
	bool quoted			= false;
	
	string attName="";
	string attValue="";
	string nodeName="";
	string textValue="";
	
	char LT='<';
	char GT='>';
	char SPACE=' ';
	char QUOTE='\"';
	char SLASH='/';
	char QMARK='?';
	char EQUALS='=';
	char EXCLAMATION='!';
	char DASH='-';
	char SQR=']';

	bool inMetaTag = false;
	bool inComment = false;
	bool inCDATA   = false;
	
	XMLNodeRaw rootNode=new XMLNodeRaw();
	XMLNodeList parents=new XMLNodeList();
	XMLNodeRaw currentNode=new XMLNodeRaw();
	
	public XMLNodeRaw Parse(string content)
	{
		rootNode=new XMLNodeRaw();
		rootNode["_text"]="";
	
		inElement = false;
		collectNodeName  = false;
		collectAttributeName = false;
		collectAttributeValue = false;
		quoted = false;
		
		attName="";
		attValue="";
		nodeName="";
		textValue="";

		inMetaTag = false;
		inComment = false;
		inCDATA = false;
		
		parents=new XMLNodeList();
		currentNode=rootNode;

		
		for (int pos=0;pos<content.Length;pos++)
		{
			char c=content[pos];
			char cn='~';
			char cnn='~';
			
			char cp = '~';
			
			if (pos+1<content.Length) cn=content[pos+1];
			if (pos+2<content.Length) cnn=content[pos+2];
			if (pos>0) cp=content[pos-1];
			
			if (inMetaTag)
			{
				if (c==QMARK && cn==GT)
				{
					inMetaTag = false;
					pos++;
				}
			}
			else if (!quoted && c==LT && cn==QMARK)
			{
				inMetaTag = true;
			}
			else if (inComment)
			{
				if (cp==DASH && c==DASH && cn==GT)
				{
					inComment=false;
					pos++;
				}
			}
			else if (!quoted && c==LT && cn==EXCLAMATION)
			{
				if (content.Length>pos+9 && content.Substring(pos,9)=="<![CDATA[")
				{
					inCDATA=true;
					pos+=8;
				}
				else
				{
					inComment=true;
				}
			}
			else if (inCDATA)
			{
				if (c == SQR && cn == SQR && cnn == GT)
				{
					inCDATA = false;
					pos+=2;
				}
				
				else
				{
					textValue+=c;
				}
			}
			else if (inElement)
			{
				if (collectNodeName)
				{
					if (c==SPACE)
					{
						collectNodeName = false;
					}
					else if (c=='\n' || c=='\r' || c=='\t')
					{
						collectNodeName = false;
					}
					else if (c==GT)
					{
						collectNodeName = false;
						inElement = false;
					}
					else if (c==SLASH && cn==GT)
					{
						// The slash of "<name/>" ends the name and is read again as the
						// self-closing mark.
						collectNodeName = false;
						pos--;
					}
					
					// The terminating space, '>' or "/>" is not added to the name. Text gathered so
					// far goes to the current node before the new element is opened or closed.
					if (!collectNodeName && nodeName.Length>0)
					{
						if (textValue.Length>0)
						{
							currentNode["_text"]+=textValue;
						}
						
						if (nodeName[0]!=SLASH)
						{
							textValue = "";
							XMLNodeRaw n=new XMLNodeRaw();
							n["_text"]="";
							n["_name"]=nodeName;
							
							if (currentNode[nodeName]==null)
							{
								currentNode[nodeName]=new XMLNodeList();
							}
							XMLNodeList nl=(XMLNodeList)currentNode[nodeName];
							nl.Push(n);
							
							parents.Push(currentNode);
							currentNode=n;
							
							nodeName="";
						}
						else
						{
							textValue = "";
							nodeName="";
							currentNode=parents.Pop();
						}
					}
					else
					{
						nodeName+=c;
					}
				}
				else if (!quoted && c==SLASH && cn==GT)
				{
					inElement=false;
					collectAttributeName=false;
					collectAttributeValue=false;

					if (attName.Length>0)
					{
						if (attValue.Length>0)
						{
							currentNode["@"+attName]=attValue;
						}
						else
						{
							currentNode["@"+attName]=true;
						}
					}
			
					pos++;
					currentNode=parents.Pop();
					attName="";
					attValue="";

				}
				else if (!quoted && c==GT)
				{
					inElement=false;
					collectAttributeName=false;
					collectAttributeValue=false;
					
					if (attName.Length>0)
					{
						currentNode["@"+attName]=attValue;
					}
					
					attName="";
					attValue="";
				}
				else if (collectAttributeName)
				{
					if (c==EQUALS)
					{
						collectAttributeName=false;
						collectAttributeValue=true;
					}
					else if (c=='\r' || c=='\n' || c=='\t' || c==SPACE)
					{
					
					}
					else
					{
						attName+=c;
					}
				}
				else if (collectAttributeValue)
				{
					if (c==QUOTE)
					{
						if (quoted)
						{
							collectAttributeValue=false;
							currentNode["@"+attName]=attValue;
							attValue="";
							attName="";
							quoted=false;
						}
						else
						{
							quoted=true;
						}
					}
					else if (quoted)
					{
						attValue+=c;
					}
				}
				else
				{
					if (c==SPACE || c=='\t' || c=='\r' || c=='\n')
					{
					
					}
					else
					{
						collectAttributeName=true;
						if (c!='\r' && c!='\t' && c!='\n')
							attName=""+c;
						attValue="";
						quoted=false;
					}
				}
			}
			else
			{
				if (c==LT)
				{
					inElement=true;
					collectNodeName=true;
				}
				else
				{
					textValue+=c;
				}
			}
		}
		
		return rootNode;
	}
}
