/*
 * Byte keys for message parameters. Several names share one value (Pet and PetInfo are both 3,
 * Timestamp and ServerTimestamp both 4), so they are aliases for one slot and cannot carry
 * different values in the same message.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Parameter keys of the pet, shop, training, lab and battle messages. A key that carries a DTO
    /// equals that DTO's DataContractsCodes value.
    /// </summary>
    public static class ParameterCode
    {
        public const byte Pet = 3;
        public const byte PetInfo = 3;
        public const byte Timestamp = 4;
        public const byte ServerTimestamp = 4;
        public const byte InventoryUpdateAction = 5;
        public const byte InventoryAction = 5;
        public const byte BattleState = 6;
        public const byte CollectObjects = 7;
        public const byte FieldSwapInfo = 8;
        public const byte Skill = 9;
        public const byte UseSkillInfo = 10;
        public const byte Result = 12;
        public const byte TopFighters = 13;
        public const byte ContextData = 14;
        public const byte CraftingRecipe = 15;
        public const byte Recipe = 15;
        public const byte FighterStats = 18;
        public const byte UseItemInfo = 19;
        public const byte Configurations = 20;
        public const byte RiggingUpdate = 23;
        public const byte ActionProgress = 25;
        public const byte QuestReward = 26;

        /// <summary>
        /// Keys from 31 upward lie above every DataContractsCodes value (the highest is 26), so
        /// none of them matches a DTO code.
        /// </summary>
        public const byte Balance = 31;
        public const byte Delta = 36;
        public const byte Experience = 37;
        public const byte FacebookID = 38;
        public const byte Field = 39;
        public const byte FloorLevel = 42;
        public const byte GameCash = 43;
        public const byte GameResult = 44;
        public const byte Genome = 45;
        public const byte IsClientTurn = 46;
        /// <summary>
        /// ItemId (47) and SkillId (62) are not ContextDataParameters' ItemId 0 and SkillId 2,
        /// which key entries inside a ContextDataDTO instead.
        /// </summary>
        public const byte ItemId = 47;
        public const byte Mail = 48;
        public const byte MedalId = 49;
        public const byte Money = 50;
        public const byte Password = 51;
        public const byte Quest = 53;
        public const byte Response = 56;
        public const byte RoomIndex = 59;
        public const byte SenderId = 60;
        public const byte SkillId = 62;
        public const byte SlotIndex = 63;
        public const byte String = 64;
        /// <summary>
        /// UserName (68) and Username (69) differ only in case, yet they are separate keys.
        /// </summary>
        public const byte UserName = 68;
        public const byte Username = 69;
        public const byte Version = 70;

        /// <summary>
        /// These five equal the CommonDataCodes keys of the same names, so both address the same
        /// parameter slots.
        /// </summary>
        public const byte RealMoney = 196;
        public const byte VirtualMoney = 197;
        public const byte ClientVersion = 245;
        public const byte Locale = 246;
        public const byte AccessToken = 252;
    }
}
