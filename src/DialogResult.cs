/// <summary>
/// Dialog outcomes; None is 0, so an unset result reads as None.
/// </summary>
public enum DialogResult
{
    None,
    Ok,
    Yes,
    No,
    Cancel,
    ForceClosed
}
