/*
 * Requests the top-players list from the lab strategy and re-raises the static LabStrategy reply
 * as this component's own event. It listens only while the component is enabled.
 */
using System;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class TopTenController : MonoBehaviour
{
    public event EventHandler<TopPlayersReceivedEventArgs> TopPlayersReceived;

    protected void OnEnable()
    {
        LabStrategy.TopPlayersReceived += this.LabStrategy_TopPlayersReceived;
    }

    protected void OnDisable()
    {
        LabStrategy.TopPlayersReceived -= this.LabStrategy_TopPlayersReceived;
    }

    private void LabStrategy_TopPlayersReceived(object sender, TopPlayersReceivedEventArgs e)
    {
        this.OnTopPlayersReceived(e);
    }

    /// <summary>
    /// Results come back only through TopPlayersReceived and are dropped if this component is
    /// disabled when the reply is raised.
    /// </summary>
    public void GetTopPlayers()
    {
        PhotonServer.Instance.GetStrategy<LabStrategy>().GetTopPlayers();
    }

    private void OnTopPlayersReceived(TopPlayersReceivedEventArgs args)
    {
        if (this.TopPlayersReceived != null)
        {
            this.TopPlayersReceived(this, args);
        }
    }
}
