/// <summary>
/// Three battle mana colours, numbered 0 to 2 in the order written.
/// </summary>
public enum BattleManaTypes
{
    Blue,
    Red,
    Green
}
