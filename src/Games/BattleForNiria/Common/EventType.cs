namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// Codes of the quest events pushed by the server.
    /// </summary>
    public enum EventType : byte
    {
        QuestCompleted = 30,
        QuestsProgressUpdated = 31
    }
}
