/// <summary>
/// Indexes into an EZ GUI button's state list, for SetState.
/// </summary>
public enum ButtonStates
{
    Disabled = 3
}
