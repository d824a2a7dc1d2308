namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Registered with Photon but never filled or read by the client.
    /// </summary>
    public class GeoLocationDTO
    {
    }
}
