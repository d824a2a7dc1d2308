namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Return codes of the lab operations.
    /// </summary>
    public enum ReturnCode : short
    {
        Ok = 0,
        EmptyResult = 60,
        ImpossibleCraftItem = 61
    }
}
