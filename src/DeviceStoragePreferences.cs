/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class DeviceStoragePreferences
{
    /// <summary>
    /// Each key string is the same as its constant's name, so a stored key reads like the field.
    /// </summary>
    public const string NewsData = "NewsData";
    public const string NewsRequestTimeStamp = "NewsRequestTimeStamp";
    public const string LatestNewsRecievedCreationDate = "LatestNewsRecievedCreationDate";
}
