/*
 * A match-3 battle location. Loading takes two parameters: a BattleInfo, whose item matrix seeds
 * the grid, and a bool saying whether the client moves first. It then builds a battle match-3
 * controller over that grid. On a server disconnect it returns to the last location without asking
 * the server to change client state.
 */
using System;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class BattleLocation : Match3Location
{
    private bool isOvertravel;

    public BattleLocation()
    {
    }

    public BattleInfo BattleInfo { get; set; }

    public Match3Item[][] LastGrid { get; set; }

    public bool IsOvertravel
    {
        get { return this.isOvertravel; }
        set { this.isOvertravel = value; }
    }

    #region ILocationStrategy implementation

    /// <summary>
    /// Expected call is Load(flag, battleInfo, isClientTurn). Any other parameter count only logs
    /// an error and leaves Match3Controller as it was. A wrong type in either slot logs an error,
    /// but the controller is still built from whatever Grid holds.
    /// </summary>
    public override void Load(bool changeClientState, params object[] param)
    {
        base.Load(changeClientState, param);

        if (param != null && param.Length == 2)
        {
            if (param[0] is BattleInfo)
            {
                BattleInfo = (BattleInfo)param[0];
                // Grid and LastGrid both receive the value of the same ItemsMartix property.
                Grid = BattleInfo.ItemsMartix;
                LastGrid = BattleInfo.ItemsMartix;
            }
            else
            {
                Debug.LogError("Loading BattleLocation: Wrong params in BattleLocation object");
            }

            if (param[1] is bool)
            {
                IsClientTurn = (bool)param[1];
            }
            else
            {
                Debug.LogError("Loading BattleLocation: Wrong params in BattleLocation object");
            }

            Match3Controller = new Match3Controller(new BattleController(), Grid, false, true);
        }
        else
        {
            Debug.LogError("Loading BattleLocation: Wrong params in BattleLocation object");
        }
    }
    #endregion

    protected override void HandleServerDisconnected(object sender, EventArgs e)
    {
        base.HandleServerDisconnected(sender, e);
        LocationManager.ChangeLocation(Game.LastLocationName, false);
    }
}
