/*
 * Concrete connection state that reports StateType.Synchronized; it adds no behaviour, and its
 * strategies are installed later through SetStrategies.
 */
using games.BattleForNiria.Client.Networking;

public class SynchronizedState : State
{
    #region [  Public Properties  ]

    public override StateType StateType
    {
        get { return StateType.Synchronized; }
    }
    #endregion

    #region [  Constructors  ]
    public SynchronizedState(PhotonServer photonServer):base(photonServer)
    {

    }
    #endregion
}
