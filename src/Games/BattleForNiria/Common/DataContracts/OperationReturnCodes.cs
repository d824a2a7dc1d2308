/*
 * Battle return codes 30 to 39, stored as shorts. They sit above OperationReturnCode's highest
 * value, 27, so the two enums share no number.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Return codes of the battle operations.
    /// </summary>
    public enum OperationReturnCodes : short
    {
        OkInvitationSended = 30,
        InvitedToBattle = 31,
        InvitedPetNotAvaliable = 32,
        SkillRequireMana = 33,
        SkillNotAvaliable = 34,
        SkillNotLearned = 35,
        NotYourTurn = 36,
        ElixirNotFound = 37,
        ElixirNotAvaliableNow = 38,
        CantSwapBattleObjects = 39
    }
}
