namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Operation codes of the config, sync, chat, shop, training and lab requests. They must stay
    /// unique among the operations of the state they are sent in.
    /// </summary>
    public static class OperationCode
    {
        public const byte SyncClientConfigs = 1;
        public const byte GetPet = 10;
        public const byte JoinChat = 20;
        public const byte SendChatMessage = 21;
        public const byte GetAvailableItems = 30;
        public const byte BuyItem = 31;
        public const byte LearnSkill = 40;
        public const byte LevelUpSkill = 41;
        public const byte GetTopPlayers = 50;
        public const byte SaveGameResults = 51;
        public const byte CraftItem = 52;
    }
}
