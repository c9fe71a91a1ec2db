/// <summary>
/// Two messages, CONVO_ENDED (0) and SCENE_PANNED (1), in that order.
/// </summary>
public enum ActivatorMessage
{
	CONVO_ENDED,
	SCENE_PANNED
}
