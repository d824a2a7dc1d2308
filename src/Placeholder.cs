/*
 * Sprite control that stores its visual states and transitions in plain arrays, which start empty
 * so the getters return empty arrays rather than null until assigned.
 */
using UnityEngine;

using Games.BattleForNiria.Common;


public class Placeholder : AutoSpriteControlBase
{
    private TextureAnim[] states = new TextureAnim[0];
    private EZTransitionList[] transitions = new EZTransitionList[0];

    /// <summary>
    /// Available visual states for the item
    /// </summary>
    public override TextureAnim[] States
    {
        get { return states; }
        set { states = value; }
    }

    public override EZTransitionList[] Transitions
    {
        get { return transitions; }

        set { transitions = value; }
    }
}
