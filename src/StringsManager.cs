using UnityEngine;

// entries in PLhrase here are expected to have the format {}
// for instance: {.pl_phrase_wonderful}
// the battle is about replacing these with real strings
internal class StringsManager : Object
{
	/// <summary>
	/// Keys such as {.pl_phrase_wonderful} go straight to Localization.Localize.
	/// </summary>
	internal static string getRealString(string checkThisString)
	{
        return Localization.Localize(checkThisString);
	}
}
