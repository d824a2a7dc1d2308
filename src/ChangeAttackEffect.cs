using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client;

/// <summary>
/// Raises attack with effects by the amount configured for the skill level.
/// </summary>
public class ChangeAttackEffect : IEffect
{
    private IList<int> config;

    public ChangeAttackEffect(IList<int> config)
    {
        AssertUtils.NotNull(config, "config");
        this.config = config;
    }

    public void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        PlayerPet pet = context.Get<PlayerPet>("PlayerPet");
        int skillLvL = context.Get<int>("SkillLevel");
        // SkillLevel is 1-based: level 1 reads config[0].
        int amount = config[skillLvL - 1];
        pet.AttackWithEffects += amount;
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
