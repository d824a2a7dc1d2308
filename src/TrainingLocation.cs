using games.BattleForNiria.Client.Networking;
using games.BattleForNiria.Client.Physics;

/// <summary>
/// Entering training is requested from the server and the scene loads on confirmation.
/// </summary>
public class TrainingLocation : Location
{
    public TrainingLocation()
    {}

    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToTraining();
    }
}
