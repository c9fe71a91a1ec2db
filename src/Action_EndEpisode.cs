using UnityEngine;

public class Action_EndEpisode : GCAction
{
	public Action_EndEpisode()
	{
	}
	
	/// <summary>
	/// Completes the current episode: its drop is handed to the rewards window on its first
	/// completion only, its next exhibit opens at level 1, and the game resumes at the hub instead
	/// of the finished episode.
	/// </summary>
	public override void activate()
	{
		string episode = Game.current.CurrentInstance;
		EpisodeManager.SetComplete(episode, !EpisodeManager.IsComplete(episode));
		Collection exhibit = Collection.GetCollection(EpisodeManager.GetEpisodeData(episode).NextExhibitID);
		if (exhibit != null && exhibit.Level == 0)
		{
			exhibit.Level = 1;
			exhibit.lastCollectionTime = Main.ServerTimestamp;
		}
		myProfileManager.currentProfile.lastScene = Constants.FIRST_SCENE_ID;
		Main.SaveEpisodeFinish(episode);
	}
}
