/// <summary>
/// Callback type for handlers taking no arguments and returning nothing.
/// </summary>
public delegate void VoidEvent();
