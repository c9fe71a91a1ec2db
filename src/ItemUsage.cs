/// <summary>
/// Ways an item is used; DRAG is the zero default.
/// </summary>
public enum ItemUsage
{
	DRAG,
	PROCESS,
	UTILIZE
}
