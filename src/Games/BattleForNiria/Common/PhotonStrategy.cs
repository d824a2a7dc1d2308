namespace Games.BattleForNiria.Common
{
    /// <summary>
    /// Keys of the store receipt inside the purchase ContextDataDTO.
    /// </summary>
    public enum PhotonStrategy : byte
    {
        SignedData = 1,
        Signature = 2
    }
}
