/// <summary>
/// Holds the episode just completed whose rewards are due.
/// </summary>
public class Service_EpisodeRewardsWindow : Service
{
	public string EpisodeID = string.Empty;
}
