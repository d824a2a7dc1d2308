namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// Return codes of the pet update operations. 1 is left out: every authorised strategy reads
    /// it as "operation not supported".
    /// </summary>
    public enum ErrorReturnCode : short
    {
        OK = 0,
        StaleUpdate = 40,
        InconsistentUpdate = 41,
        InvalidData = 42,
        NewRigItemPricesAreSmaller = 43,
        NoMoneyForRigItems = 44,
        CantPurchaseFullEnergy = 45,
        CantBuyCandyForRecipe = 46,
        QuestFailed = 47,
        UsernameAlreadyExist = 48,
        EmailAlreadyExist = 49,
        InvalidFacebookAccessToken = 50
    }
}
