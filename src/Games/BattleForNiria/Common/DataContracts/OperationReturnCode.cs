namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Return codes of the config, sync, shop and training operations. 1 is left out (it means
    /// "operation not supported"); the config codes are compared as bytes.
    /// </summary>
    public enum OperationReturnCode : short
    {
        Ok = 0,
        ConfigsContentLoaded = 2,
        ConfigsContentActual = 3,
        InvalidClientVersion = 10,
        ImpossibleBuyItem = 20,
        ImpossibleToLearnSkill = 21,
        ImpossibleLevelUpSkill = 22,
        InvalidChestItemsCount = 23,
        InvalidChestItemsContent = 24,
        InvalidRigItemsCount = 25,
        InvalidRigItemsPosition = 26,
        InvalidChestItemsPosition = 27
    }
}
