namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Photon custom type codes of the registered DTOs. A DTO sent alone is keyed by its own code.
    /// </summary>
    public enum DataContractsCodes : byte
    {
        RegistrationRequestDTO = 0,
        LoginRequestDTO = 1,
        UserDTO = 2,
        PetDTO = 3,
        DateTimeDTO = 4,
        InventoryUpdateActionDTO = 5,
        BattleStateDTO = 6,
        CollectBattleObjectsDTO = 7,
        BattleObjectsSwapDTO = 8,
        SkillDTO = 9,
        UseBattleSkillDTO = 10,
        GeoLocationDTO = 11,
        LabGameStatisticsDTO = 12,
        BattleStatisticsDTO = 13,
        ContextDataDTO = 14,
        CraftingRecipeDTO = 15,
        ProductDTO = 17,
        BattleStatsDTO = 18,
        UseBattleItemDTO = 19,
        ClientConfigsDTO = 20,
        BonusDTO = 21,
        NewsDTO = 22,
        RiggingUpdateDTO = 23,
        PetFriendDTO = 24,
        ActionProgressDTO = 25,
        QuestRewardDTO = 26
    }
}
