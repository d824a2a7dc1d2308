/// <summary>
/// Base for learnable skills: adds level, max level, cost and required pet level to a power. Apply
/// writes the level into the context as SkillLevel before the base power applies.
/// </summary>
public abstract class Skill : Power
{
    protected Skill(string id, string name, string description, int level, int maxLevel, IEffect effect, int cost, int petLevel)
        : base(id, name, description, effect)
    {
        SkillLevel = level;
        MaxLevel = maxLevel;
        Cost = cost;
        PetLevel = petLevel;
    }

    public int SkillLevel { get; private set; }
    public int MaxLevel { get; private set; }
    public int Cost { get; private set; }
    public int PetLevel { get; private set; }

    public override void Apply(ContextData context)
    {
        AssertUtils.NotNull(context, "context");

        context.Set("SkillLevel", SkillLevel);

        base.Apply(context);
    }
}
