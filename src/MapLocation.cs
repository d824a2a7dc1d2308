/*
 * Map location whose state change asks the server to enter the map.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class MapLocation : Location
{
    public MapLocation()
    {}

    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToMap();
    }
}
