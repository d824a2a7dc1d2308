/*
 * Training location whose state change asks the server to enter training.
 */
using games.BattleForNiria.Client.Networking;

public class TrainingLocation : Location
{
    public TrainingLocation()
    {}

    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToTraining();
    }
}
