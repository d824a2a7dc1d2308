/*
 * A lab location whose client-state change requests entry to the lab.
 */
using games.BattleForNiria.Client.Networking;

public class LabLocation : Location
{
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToLab();
    }
}
