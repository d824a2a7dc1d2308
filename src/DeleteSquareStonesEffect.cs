using System;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// This class deletes stone and 3x3 square around this stone.
/// </summary>
public class DeleteSquareStonesEffect : IEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeleteSquareStonesEffect"/> class.
    /// </summary>
    public DeleteSquareStonesEffect()
    {
    }

    /// <summary>
    /// Applies the effect.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException">Arguments cant be null</exception>
    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        Point p = context.Get<Point>("Point");
        Match3Location location = context.Get<Match3Location>("Location");
        // The point is the centre of the 3x3 area.
        location.Match3Controller.DestroyPoints(location.Match3Controller.GetCubePoints(p), true);
    }

    /// <summary>
    /// Determines whether this effect can be applied.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if this instance can apply; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">Arguments cant be null</exception>
    public bool CanApply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Both the location and a tapped point must be present.
        return context.HasKey("Location") && context.HasKey("Point");
    }
}
