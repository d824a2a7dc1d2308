/*
 * A location whose client-state change requests entry to the arena lobby.
 */
using games.BattleForNiria.Client.Networking;

public class ArenaLocation : Location
{
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToArenaLobby();
    }
}
