using UnityEngine;

/// <summary>
/// The screen shown over the game while it is paused: it fades in and out as the activity blocker does.
/// </summary>
public class Gui_SaveScreen : Gui_ActivityBlocker
{
}
