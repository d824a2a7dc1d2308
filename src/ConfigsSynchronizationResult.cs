/// <summary>
/// Two outcomes of a config synchronization: Updated is 0 and Actual is 1.
/// </summary>
public enum ConfigsSynchronizationResult
{
    Updated,
    Actual
}
