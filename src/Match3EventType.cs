/// <summary>
/// Match-3 game events, numbered by declaration order with SwapFailed as 0.
/// </summary>
public enum Match3EventType
{
    SwapFailed,
    SwapSucceed,
    Dehighlight,
    CombinationFound,
    TurnCompleted,
    GameOver,
    EmptyColumnsFound,
    EmptyRowsFound,
    StonesAdded,
    ItemsReplaced,
    NoMoreMoves,
    GameEnded
}
