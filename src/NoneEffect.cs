using games.BattleForNiria.Client;

/// <summary>
/// This class defines <c>Empty</c> effect, i.e. there is no effect
/// </summary>
public class EmptyEffect : IEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EmptyEffect"/> class.
    /// </summary>
    public EmptyEffect()
    {
    }

    /// <summary>
    /// Applies this effect by doing nothing.
    /// </summary>
    /// <param name="context">The context.</param>
    public void Apply(ContextData context)
    {
        // Still requires a non-null context, unlike PassiveEffect.
        AssertUtils.NotNull(context, "context");        
    }

    /// <summary>
    /// Determines whether this effect can be applied in the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if [can apply] [the specified context]; otherwise, <c>false</c>.
    /// </returns>
    public bool CanApply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Applies in any context as a no-op.
        return true;
    }
}
