using System;
using games.BattleForNiria.Client;

/// <summary>
/// This effect {One minute!} adds time to match-three mini - game.
/// This effect checks for "Location" key in context.
/// </summary>
public class AddTimeEffect : IEffect
{
    /// <summary>
    /// Amount passed to AddTimeInGame, read from the config "time" key.
    /// </summary>
    private int time;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddTimeEffect"/> class.
    /// </summary>
    /// <param name="time">The time.</param>
    public AddTimeEffect(int time)
    {
        this.time = time;
    }

    /// <summary>
    /// Applies the effect.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        Match3Location location = context.Get<Match3Location>("Location");
        location.Match3Controller.AddTimeInGame(time);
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
        // Only the key's presence is checked; Apply casts its value to Match3Location.
        return context.HasKey("Location");
    }
}
