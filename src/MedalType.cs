/// <summary>
/// Medal categories PvP, PvE and Craft, numbered 0 to 2.
/// </summary>
public enum MedalType
{
    PvP,
    PvE,
    Craft
}
