/// <summary>
/// Declares no values, so the zero default is its only possible value.
/// </summary>
public enum ActionActivationType
{
}
