using games.BattleForNiria.Client;

/// <summary>
/// Removes every stone of one configured type.
/// </summary>
public class DeleteByTypeEffect : IEffect
{
    private Match3ItemType type;

    public DeleteByTypeEffect(Match3ItemType type)
    {
        this.type = type;
    }

    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Reads the location as a BattleLocation, unlike the other effects, which read
        // Match3Location.
        BattleLocation location = context.Get<BattleLocation>("Location");
        location.Match3Controller.DestroyByType(type, true);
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
        // Presence of "Location" is the only check here.
        return context.HasKey("Location");
    }
}
