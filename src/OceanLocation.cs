/*
 * Location with no overrides; its ChangeClientState is the base no-op.
 */
using games.BattleForNiria.Client.Networking;

public class OceanLocation : Location
{
    public OceanLocation()
    {}
}
