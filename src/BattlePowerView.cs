using games.BattleForNiria.Client;
using UnityEngine;

/// <summary>
/// Battle power view. Contains info about count of colored stones
/// </summary>
public class BattlePowerView : PowerView
{
    /// <summary>
    /// Labels for the red, green and blue stone counts.
    /// </summary>
    public SpriteText redLabel;
    public SpriteText greenLabel;
    public SpriteText blueLabel;

    /// <summary>
    /// Initializes a new instance of the <see cref="BattlePowerView"/> class.
    /// </summary>
    public BattlePowerView()
    {
    }
}
