/// <summary>
/// Platform the game runs on; Unknown is 0, the default value.
/// </summary>
public enum GameType
{
    Unknown,
    MobileDevice,
    Vkontakte,
    Facebook
}
