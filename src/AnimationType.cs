/// <summary>
/// Animation kinds with default numbering, so Idle is 0 and Talk is 3.
/// </summary>
public enum AnimationType
{
    Idle,
    Attack,
    Hit,
    Talk
}
