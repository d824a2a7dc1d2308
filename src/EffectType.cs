/// <summary>
/// Effect kinds; None is 0, which is the default of an unset field.
/// </summary>
public enum EffectType
{
    None,
    Empty,
    ChangeHitPointsEffect,
    ChangeAttackEffect,
    DeleteCross,
    DeleteSquare,
    DeleteByType,
    AddTime,
    CleanField,
    SwapGreenToRed
}
