using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the Gui and scene Widget that own the input. The last request wins; dropping it hands the
/// input back to the one before. Widgets belong to their scene and are let go on a scene change.
/// </summary>
public class Service_Exclusivity : Service
{
	private List<MonoBehaviour> holders = new List<MonoBehaviour>();

	public void request(MonoBehaviour holder)
	{
		holders.Remove(holder);
		holders.Add(holder);
	}

	public void drop(MonoBehaviour holder)
	{
		holders.Remove(holder);
	}

	public Gui getCurrent()
	{
		for (int i = holders.Count - 1; i >= 0; i--)
		{
			if (holders[i] is Gui) return (Gui)holders[i];
		}
		return null;
	}

	public Widget getCurrentWidget()
	{
		for (int i = holders.Count - 1; i >= 0; i--)
		{
			if (holders[i] is Widget) return (Widget)holders[i];
		}
		return null;
	}

	public override void sceneChange()
	{
		holders.RemoveAll(delegate(MonoBehaviour holder) { return holder is Widget; });
	}
}
