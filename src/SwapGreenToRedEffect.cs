/*
 * An effect that calls ReplaceGreenToRed on the match-3 controller of the BattleLocation stored
 * under the Location key of the context.
 */
using Games.BattleForNiria.Common.Serialization;
using Games.BattleForNiria.Common;

public class SwapGreenToRedEffect : IEffect
{
    public void Apply( ContextData context )
    {
        AssertUtils.NotNull( context, "context" );

        var location = context.Get<BattleLocation>( "Location" );
        location.Match3Controller.ReplaceGreenToRed();
    }

    /// <summary>
    /// Apply does not check for the key itself; this method reports whether the key is present.
    /// </summary>
    public bool CanApply( ContextData context )
    {
        AssertUtils.NotNull( context, "context" );
        return context.HasKey( "Location" );
    }
}
