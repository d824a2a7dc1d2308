/// <summary>
/// Quest states; Open is 0, the default of an unset field.
/// </summary>
public enum QuestState
{
    Open,
    InProgress,
    Finished,
    Unavailable
}
