/*
 * A location whose client-state change requests entry to the bank.
 */
using games.BattleForNiria.Client.Networking;

public class BankLocation : Location
{
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToBank();
    }
}
