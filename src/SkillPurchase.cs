/*
 * A skill purchase where Level 0 means learning the skill and a higher level means raising it. Its
 * icon comes from Skills/Billing plus the ID.
 */
using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;


/// <summary>
/// Покупка скилла.
/// </summary>
public class SkillPurchase : ItemPurchase
{
    public SkillPurchase( Money cost, string name, string id, int level ) : base( cost, name, id )
    {
        Level = level;
    }

    public int Level { get; private set; }

    public override string DisplayedBillingText
    {
        get
        {
            string billingText;
            if ( Level > 0 )
            {
                // Name, Level and Cost fill {0} to {2}, and a literal {0} fills {3}, which
                // PurchaseManager later fills with the missing money.
                billingText = string.Format( LocalizedData.GetString( "Code.SkillRecipe.Improve" ), Name, Level, Cost, "{0}" );
            }
            else
            {
                billingText = string.Format( LocalizedData.GetString( "Code.SkillRecipe.Purchase" ), Name, Cost, "{0}" );
            }
            return billingText;
        }
    }

    public override string IconPath
    {
        get { return string.Format("Skills/Billing{0}", ID); }
    }

    public override void Proceed()
    {
        // Learning and raising go to different TrainingStrategy calls.
        if ( Level == 0 )
        {
            BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<TrainingStrategy>().LearnSkill( ID );
        }
        else
        {
            BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<TrainingStrategy>().UpSkillLevel( ID );
        }
    }
}
