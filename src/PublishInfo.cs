using UnityEngine;

/// <summary>
/// class that holds the information required for publish.
/// </summary>
public class PublishInfo
{
    #region Fields

    /// <summary>
    /// Title of the publish.
    /// </summary>
    public string title = string.Empty;

    /// <summary>
    /// Caption of the publish.
    /// </summary>
    public string caption = string.Empty;

    /// <summary>
    /// Description of the publish.
    /// </summary>
    public string description = string.Empty;

    /// <summary>
    /// Image of the publish.
    /// </summary>
    public string imageurl = string.Empty;

    /// <summary>
    /// Link text at the end of the publish.
    /// </summary>
    public string shortLink = string.Empty;
    #endregion Fields
}
