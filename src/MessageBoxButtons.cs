/// <summary>
/// Button sets for a message box; Ok is 0, the default value.
/// </summary>
public enum MessageBoxButtons
{
    Ok,
    YesNo,
    Cancel
}
