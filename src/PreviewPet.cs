/*
 * A Pet built from a name and genom, or from another pet whose level and Rigging it takes over.
 */
using games.BattleForNiria.Client;

public class PreviewPet : Pet
{
    public PreviewPet(string name, Genom genom)
        : base(name, genom)
    {        
    }

    public PreviewPet(Pet template)
        : base(template.Name, template.Genom)
    {
        //copy params
        Level = template.Level;        
        Rigging = template.Rigging;
    }

    public override int Level
    {
        get
        {
            return base.Level;
        }

        protected set
        {
            // Only stores the level; unlike PlayerPet, no stats, effects or energy are
            // recalculated.
            base.Level = value;
        }
    }

    public override Age Age
    {
        get
        {
            return base.Age;
        }
    }
}
