namespace Games.BattleForNiria.Client.Logic
{
    /// <summary>
    /// Keys of the quest progress context sent with QuestsProgressUpdated. They share the
    /// ContextDataParameters keys: ids under ItemId (0), counts under CurrentProggress (1).
    /// </summary>
    public enum ParameterKeys : byte
    {
        RigItemFindable = 0,
        RigItemConfirmed = 1,
        EnemyKill = 0
    }
}
