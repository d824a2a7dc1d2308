using System;
using games.BattleForNiria.Client;

/// <summary>
/// Base for usable powers: subclasses decide validity, the effect decides applicability and does
/// the work.
/// </summary>
public abstract class Power : IEntity<string>, IPower
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Power"/> class.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    /// <param name="effect">The effect.</param>
    protected Power(string id, string name, string description, IEffect effect)
    {
        Id = id;
        Name = name;
        Description = description;
        Effect = effect;
    }

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>
    /// The id.
    /// </value>
    public string Id
    {
        get; 
        set; 
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name
    {
        get;           
        set; 
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    public string Description
    {
        get; 
        private set;
    }

    /// <summary>
    /// Gets the effect.
    /// </summary>
    /// <value>
    /// The effect.
    /// </value>
    public IEffect Effect
    {
        get; 
        private set;
    }

    /// <summary>
    /// Validates this instance.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public abstract bool Validate(ContextData context);

    /// <summary>
    /// Applies the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public virtual void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");        
        // Effect must be non-null; the constructor accepts anything.
        Effect.Apply(context);
    }

    /// <summary>
    /// Determines whether this effect can be applied in the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if [can apply] [the specified context]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">Argument cant be null</exception>
    public virtual bool CanApply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        // Validation (cost) and applicability (required context keys) are separate checks, so a
        // power can be valid yet waiting.
        return Effect.CanApply(context);
    }
}
