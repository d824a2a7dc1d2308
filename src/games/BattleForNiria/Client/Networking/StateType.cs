namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Connection states: Connected means encryption is established, Authenticated that login
    /// succeeded, Synchronized that the client holds the server's pet.
    /// </summary>
    public enum StateType
    {
        Disconnected,
        Connected,
        Authenticated,
        Synchronized
    }
}
