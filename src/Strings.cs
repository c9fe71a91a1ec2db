using UnityEngine;

// if tags are included in the text (e.g. new line or different color), this should be separated into
// multiple Strings.
internal class Strings
{
	// unless this is the last Strings in the block, there's an oncoming line break
	public bool hasLinebreak = false;
	// the text in this block
	public string stringText = string.Empty;
	// the color of this block of text
	public Color stringColor = Color.black;
	
	public Strings()
	{
	}
	/// <summary>
	/// Colour attributes use a 0-255 scale and default to 255, so a node without them gives opaque
	/// white. For example, r="128" becomes about 0.5.
	/// </summary>
	public Strings(GCXmlNode stringNode)
	{		
		// Get the current string
		stringText = stringNode.text.Trim();
						
		// Then we can get the colors for this string
		stringColor.r = GCTools.stringToFloat(stringNode.getAttribute("r","255")) / 255.0f;
		stringColor.g = GCTools.stringToFloat(stringNode.getAttribute("g","255")) / 255.0f;
		stringColor.b = GCTools.stringToFloat(stringNode.getAttribute("b","255")) / 255.0f;
		stringColor.a = GCTools.stringToFloat(stringNode.getAttribute("a","255")) / 255.0f;
	}

	/// <summary>
	/// hasLinebreak is not copied, so the copy starts with false.
	/// </summary>
	public Strings Copy()
	{
		Strings newStrings = new Strings();
		newStrings.stringText = stringText;
		newStrings.stringColor = stringColor;
		return newStrings;
	}
}
