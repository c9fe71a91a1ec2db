/*
 * Routes a request to play an episode. Unknown episode IDs do nothing, episodes the current
 * profile can play open the episode confirmation window, and others open the collections window at
 * the episode's exhibit.
 */
using UnityEngine;

class Action_PlayEpisode : GCAction 
{
	string SceneID = string.Empty;
	string EpisodeID = string.Empty;
	string ScriptID = string.Empty;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		SceneID = node.getAttribute("scene");
		EpisodeID = node.getAttribute("episode");
		// Script is optional, and an empty string is passed on to the confirmation window when it
		// is absent.
		ScriptID = node.getAttribute("script", string.Empty);
	}
	public override void activate()
	{
		base.activate();
		if ( EpisodeManager.IsEpisode(EpisodeID) )
		{
			if ( myProfileManager.currentProfile.CanPlayEpisode(EpisodeID) )
			{
				// We unlocked this ep, play it
				Gui_EpisodeConfirmationWindow epConfirm = (Gui_EpisodeConfirmationWindow)GuiManager.current.getGui("ep_confirm");
				epConfirm.Open(EpisodeID, SceneID, ScriptID);
			}
			else
			{
				// Did not unlock, show the user which exhibit this is from
				string exhibitID = EpisodeManager.GetEpisodeData(EpisodeID).ExhibitID;
				// An episode without an exhibit ID leaves nothing shown.
				if ( !string.IsNullOrEmpty(exhibitID) )
				{
					((Gui_Collections)GuiManager.current.getGui("collections_window")).OpenToCollection(exhibitID);
				}
			}
		}
	}
}
