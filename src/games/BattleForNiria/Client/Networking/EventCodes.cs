/*
 * Byte codes of server-pushed events, with chat at 1 to 4 and battle at 10 to 20; none overlaps
 * EventType's quest codes 30 and 31.
 */
namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Codes of the chat and battle events pushed by the server.
    /// </summary>
    public static class EventCodes
    {
        public const byte EnterToChat = 1;
        public const byte PetJoinChat = 2;
        public const byte PetLeaveChat = 3;
        public const byte ChatMessage = 4;
        /// <summary>
        /// The battle codes run without gaps, leaving 5 to 9 unused between the two groups.
        /// </summary>
        public const byte DecideStartBattle = 10;
        public const byte StartBattleRejected = 11;
        public const byte StartBattleConfirmed = 12;
        public const byte BattleTurnTimeout = 13;
        public const byte BattleObjectsCollected = 14;
        public const byte SkillUsedEvent = 15;
        public const byte ItemUsedEvent = 16;
        public const byte PlayerWinBattle = 17;
        public const byte EnemyPetOfflineInBattle = 18;
        public const byte BattleGridGenerated = 19;
        public const byte BattleMessageReceive = 20;
    }
}
