/*
 * Consecutive byte codes 70 to 79 name the pet update operations; their results come back as
 * ErrorReturnCode values.
 */
namespace Games.BattleForNiria.Common
{
    public enum PetUpdateOperationsEnum : byte
    {
        UpdateRigging = 70,
        MountChestItem = 71,
        UnmountChestItem = 72,
        UseChestItem = 73,
        PurchaseMedal = 74,
        BuyAndLearnRecipe = 75,
        ChargeEnergy = 76,
        StartQuest = 77,
        UpdateProfile = 78,
        AttachFacebookAccount = 79
    }
}
