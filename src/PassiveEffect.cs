using System;
using games.BattleForNiria.Client;

/// <summary>
/// This class defines <c>Passive</c> effect, i.e. this effect cant be applied
/// </summary>
public class PassiveEffect : IEffect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PassiveEffect"/> class.
    /// </summary>
    public PassiveEffect()
    {
    }

    /// <summary>
    /// This effect cannot be applied.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public void Apply(ContextData context)
    {
        // Never called through Power when CanApply is checked first, since that returns false.
        throw new NotImplementedException();
    }

    /// <summary>
    /// This effect never can applied
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>false</c>.
    /// </returns>
    public bool CanApply(ContextData context)
    {
        // No context is checked, and null is allowed.
        return false;
    }
}
