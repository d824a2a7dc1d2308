/*
 * Match-3 location holding the turn flag, the item grid and a controller. Because it keeps the
 * base ChangeClientState, that call does nothing.
 */
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;

public class Match3Location : Location
{
    public Match3Location()
    {}

    #region Свойства

    public bool IsClientTurn { get; set; }
    public Match3Item[][] Grid { get; set; }
    public Match3Controller Match3Controller { get; protected set; }

    #endregion

    public override void Dispose()
    {
        base.Dispose();

        // The controller may be unset, and it is disposed only after the base detaches its events.
        if (Match3Controller != null)
        {
            Match3Controller.Dispose();
        }
    }
}
