/// <summary>
/// Hint kinds; Energy is 0, and reordering the members changes their numbers.
/// </summary>
public enum HintType
{
    Energy,
    Heal,
    Damage,
    Experience,
    Message,
    MessageBold,
    RedStone,
    GreenStone,
    BlueStone
}
