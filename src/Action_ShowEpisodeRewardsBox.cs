/// <summary>
/// Queues the episode rewards window only when the rewards service holds an episode ID. It then
/// plays the script attribute in the owning scene when one is given, and the two steps are
/// independent.
/// </summary>
public class Action_ShowEpisodeRewardsBox : GCAction 
{
	string scriptID;
	string unlocks;	
	Service_EpisodeRewardsWindow episodeRewardsSvc = Service.get<Service_EpisodeRewardsWindow>();

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		unlocks = node.getAttribute("unlocks");
		scriptID = node.getAttribute("script");
	}
	
	public override void activate() 
	{
		base.activate();
		
		// The unlocks attribute is read but not used here.
		if (!string.IsNullOrEmpty(episodeRewardsSvc.EpisodeID))
		{
			WindowQueue.Instance.Enqueue((GuiWindow)GuiManager.current.getGui("episode_rewards"));
		}
		if (!string.IsNullOrEmpty(scriptID))
		{
			scene.playScript(scriptID);
		}
	}
}
