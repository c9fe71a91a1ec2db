/// <summary>
/// Request kinds: INVITE is 0, GIFT is 1, ASK is 2.
/// </summary>
public enum AppRequestType
{
	INVITE,
	GIFT,
	ASK
}
