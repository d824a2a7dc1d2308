using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client;

/// <summary>
/// Raises health with effects by the amount configured for the skill level.
/// </summary>
public class ChangeHitPointsEffect : IEffect
{
    private IList<int> config;

    public ChangeHitPointsEffect(IList<int> config)
    {
        AssertUtils.NotNull(config, "config");
        this.config = config;
    }

    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        PlayerPet pet =  context.Get<PlayerPet>("PlayerPet");
        int skillLvL = context.Get<int>("SkillLevel");
        // SkillLevel is 1-based: level 1 reads config[0]; a level past the list length throws.
        int amount = config[skillLvL - 1];       
        pet.HealthWithEffects += amount;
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
        return context.HasKey("PlayerPet");
    }
}
