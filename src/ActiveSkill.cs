/*
 * Checks whether an active skill can be used: the skill has a cooldown and a three-colour mana
 * cost, and it is usable only when the battle location in the context holds at least that much
 * red, green and blue client mana.
 */
using System;

public class ActiveSkill : Skill
{
    public ActiveSkill(string id, string name, string description, int level, int maxLevel, IEffect effect, int cost, int petLevel) 
        : base(id, name, description, level, maxLevel, effect, cost, petLevel)
    {
    }

    public int Cooldown { get; set; }
    public ManaCost ManaCost { get; set; }

    public override bool Validate(ContextData context)
    {
        AssertUtils.NotNull(context, "context");
        if (context.HasKey("Location"))
        {
			BattleLocation currentLocation = context.Get<BattleLocation>("Location");

			// Every colour must be covered. For example, a cost of 2 red against 1 red mana fails
			// even when green and blue are enough.
			return ManaCost[BattleManaTypes.Red.ToString()] <= currentLocation.BattleInfo.ClientMana[BattleManaTypes.Red]
                && ManaCost[BattleManaTypes.Green.ToString()] <= currentLocation.BattleInfo.ClientMana[BattleManaTypes.Green]
                && ManaCost[BattleManaTypes.Blue.ToString()] <= currentLocation.BattleInfo.ClientMana[BattleManaTypes.Blue];
        }
        else
        {
            // A context with no Location key raises an exception instead of returning false.
            throw new ArgumentException("ContextData does not contain location");
        }
    }
}
