/// <summary>
/// Match-3 item kinds; None is 0, the default of an unset field.
/// </summary>
public enum Match3ItemType
{
    None,
    Red,
    Green,
    Blue,
    Yellow,
    Skull,
    CubeDestroy,
    CrossDestroy,
    DestroyAll,
    AddTime
}
