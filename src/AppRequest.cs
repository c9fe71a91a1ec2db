using System;

/// <summary>
/// A request sent to the player by another player.
/// </summary>
public class AppRequest
{
    public string RequestID;
    public AppRequestType RequestType;
    public string itemId;
    public string senderID;

    /// <summary>
    /// Builds a request from its id, its comma separated data (type, then item) and its sender.
    /// </summary>
    public AppRequest(string id, string data, string sender)
    {
        RequestID = id;

        string[] parts = data.Split(',');
        RequestType = GCTools.stringTo<AppRequestType>(parts[0].ToUpper(), AppRequestType.INVITE);
        if (parts.Length > 1)
            itemId = parts[1];

        senderID = sender;
    }
}
