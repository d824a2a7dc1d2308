/*
 * A lab crafting location that sends the same enter-lab request as LabLocation.
 */
using games.BattleForNiria.Client.Networking;

public class LabCraftLocation : Location
{
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToLab();
    }
}
