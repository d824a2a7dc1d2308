/*
 * Tower location whose state change asks the server to enter the tower.
 */
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;

public class TowerLocation : Location
{
    public TowerLocation()
    {}

    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToTower();
    }
}
