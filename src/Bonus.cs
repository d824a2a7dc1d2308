using games.BattleForNiria.Client;

/// <summary>
/// Power that costs pet energy: usable only when the pet has at least that much energy, and spends
/// it on Apply.
/// </summary>
public class Bonus : Power
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Bonus"/> class.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    /// <param name="effect">The effect.</param>
    /// <param name="energy">The energy.</param>
    public Bonus(string id, string name, string description, IEffect effect, int energy)
        : base(id, name, description, effect)
    {
        Energy = energy;
    }

    /// <summary>
    /// Gets the energy.
    /// </summary>
    /// <value>
    /// The energy.
    /// </value>
    public int Energy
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
    /// <exception cref="System.ArgumentNullException">Parametr cant be null</exception>
    public override bool Validate(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        Pet pet = context.Get<Pet>("PlayerPet");
        // A missing pet fails validation; equal energy is enough, e.g. cost 5 with 5 energy
        // passes.
        return pet != null ? Energy <= pet.Energy : false;
    }

    /// <summary>
    /// Applies the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Apply(ContextData context)
    {
        // The effect runs first; energy is taken only if it did not throw.
        base.Apply(context);
        context.Get<Pet>("PlayerPet").Energy -= Energy;
    }
}
