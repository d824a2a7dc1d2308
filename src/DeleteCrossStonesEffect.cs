using System;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// This effect destroys stones in row and column.
/// This effect checks for keys "Location" and "Point" in context.
/// </summary>
public class DeleteCrossStonesEffect : IEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeleteCrossStonesEffect"/> class.
    /// </summary>
    public DeleteCrossStonesEffect()
    {
    }

    /// <summary>
    /// Applies the effect.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Needs the tapped point; BonusController adds it on a grid selection.
        Point p = context.Get<Point>("Point");       
        Match3Location location = context.Get<Match3Location>("Location");
        // Clears the row and column of the point.
        location.Match3Controller.CrossDestroy(p, true);
    }

    /// <summary>
    /// Determines whether this effect can be applied in the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if [can apply] [the specified context]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public bool CanApply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Without a point the power waits for a grid tap rather than applying.
        return context.HasKey("Location") && context.HasKey("Point");
    }
}
