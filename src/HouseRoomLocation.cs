/*
 * A house room location whose client-state change requests entry to the house.
 */
using games.BattleForNiria.Client.Networking;

public class HouseRoomLocation : Location
{
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToHouse();
    }
}
