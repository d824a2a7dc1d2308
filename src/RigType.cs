/// <summary>
/// Rig types; Unknown is 0, the default of an unset field.
/// </summary>
public enum RigType
{
    Unknown,
    DownLeft,
    TopLeft,
    DownRight,
    TopRight
}
