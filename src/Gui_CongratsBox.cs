using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The congratulation a script shows outside a hidden-object round (Action_ShowCongratsBox), through
/// the window queue: its found image, and on closing the script it names. In a round the tally
/// screen shows the congratulation instead.
/// </summary>
public class Gui_CongratsBox : GuiWindow
{
	public UITexture foundImage;

	private Service_CongratsBox congratsSvc = Service.get<Service_CongratsBox>();

	public override void LocalStart()
	{
		congratsSvc.activated += congratsSvc_activated;
	}

	void congratsSvc_activated()
	{
		if (!Game.current.currentScene.name.Contains("rhog"))
		{
			WindowQueue.Instance.Push(this);
		}
	}

	public override void Open()
	{
		NGUITools.SetActive(gameObject, true);
		foundImage.mainTexture = TextureManager.loadTexture("data/images/" + congratsSvc.textureID);
	}

	private void close_onMouseClick()
	{
		Close();
	}

	/// <summary>
	/// The service is cleared before the script runs, so the script may show another congratulation.
	/// </summary>
	public override void Close()
	{
		NGUITools.SetActive(gameObject, false);
		string script = congratsSvc.scriptID;
		congratsSvc.Reset();
		if (!string.IsNullOrEmpty(script))
		{
			Service.get<Service_Scripting>().runScript(script);
		}
		if (OnClose != null)
		{
			OnClose(this);
		}
	}

	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}

	void OnDestroy()
	{
		congratsSvc.activated -= congratsSvc_activated;
	}
}
