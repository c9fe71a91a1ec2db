/*
 * Static support entry points whose bodies are all empty, so every call does nothing.
 */
using UnityEngine;

public class SupportWrapper {
    public static void Initialize()
	{
	}
	
	public static void OpenFAQ( string section,string publishID )
	{
	}

	public static void OpenConversation()
	{
	}

	public static void SetMetaData()
	{
	}
}
