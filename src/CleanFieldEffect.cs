using System;
using games.BattleForNiria.Client;

/// <summary>
/// This class {storm} cleans the field in match-three mini game.
/// This effect checks for "Location" key in context.
/// </summary>
public class CleanFieldEffect : IEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CleanFieldEffect"/> class.
    /// </summary>
    public CleanFieldEffect()
    {
    }

    /// <summary>
    /// Applies this effect.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public void Apply(ContextData context)
    {
        // Destroys every cell; in a battle, with no refill, this leaves no moves and the grid is replaced.
        AssertUtils.NotNull(context, "context");
        Match3Location location = context.Get<Match3Location>("Location");
        location.Match3Controller.DestroyPoints(location.Match3Controller.GetAllPoints(), true);
    }

    /// <summary>
    /// Determines whether this effect can be applied.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if [can apply] [the specified context]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public bool CanApply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Only the key's presence is checked; Apply casts the value.
        return context.HasKey("Location");
    }
}
