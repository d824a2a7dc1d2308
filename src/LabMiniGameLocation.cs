/*
 * The lab mini-game location, holding a fixed 7x7 board, the bonuses picked for the round and the
 * per-colour totals collected so far. InitializeMiniGame disposes any previous board controller
 * and builds a fresh generated grid with a new LabMatch3Controller. Load always gives the client
 * the turn. Entering the lab resends a pending score if one was left unanswered.
 */
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class LabMiniGameLocation : Match3Location
{
    private LabMatch3Controller labMatch3Controller;

    public LabMiniGameLocation()
    {
        this.SelectedBonuses = new List<PowerView>();
        this.TotalCollected = new Match3ObjectsCount();
    }

    public List<PowerView> SelectedBonuses
    {
        get;
        set;
    }

    public Match3ObjectsCount TotalCollected
    {
        get;
        set;
    }

    public readonly int Match3GridWidth = 7;

    public readonly int Match3GridHeight = 7;

    #region ILocationStrategy implementation
    public override void Load(bool changeClientState, params object[] param)
    {
        base.Load(changeClientState, param);
        this.IsClientTurn = true;
    }
    #endregion
    
    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToLab();
        this.CheckDisconnecting();
    }

    /// <summary>
    /// Must run while this location is Game.CurrentLocation, because LabMatch3Controller casts the
    /// current location in its constructor.
    /// </summary>
    public void InitializeMiniGame()
    {
        if (this.Match3Controller != null)
        {
            this.Match3Controller.Dispose();
        }

        var generator = new LabMatch3GridGenerator();
        this.Grid = generator.GenerateGrid(this.Match3GridWidth, this.Match3GridHeight);
        this.labMatch3Controller = new LabMatch3Controller();

        this.Match3Controller = new Match3Controller(this.labMatch3Controller, this.Grid, true, false);
    }

    private void CheckDisconnecting()
    {
        // TotalStones is at least zero only between the timer ending and the server's reply. The
        // null check skips the resend before InitializeMiniGame has run.
        if (this.Match3Controller != null && this.labMatch3Controller.TotalStones >= 0)
        {
            Debug.Log("Try send match3 result again after disconnecting.");
            this.labMatch3Controller.TrySendMatch3ResultAgain();
        }
    }
}
