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
		
		// Only the script is played; the unlocks attribute is read but not used here.
		if (!string.IsNullOrEmpty(scriptID))
		{
			scene.playScript(scriptID);
		}
	}
}
