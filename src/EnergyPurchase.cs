/*
 * A purchase of energy whose Proceed asks the server, through PetUpdateStrategy, to charge energy.
 */
using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;


public class EnergyPurchase : Purchase
{
    public EnergyPurchase( Money cost, string name ) : base( cost, name )
    {
    }

    public override string DisplayedBillingText
    {
        // Cost fills {0} and the literal "{0}" fills {1}, so the result keeps a {0} that
        // PurchaseManager later fills with the missing money.
        get { return string.Format( LocalizedData.GetString( "Code.EnergyPurchase.Exhausted" ), Cost, "{0}" ); }
    }

    public override string IconPath
    {
        get { return "Purchases/IconEnergy"; }
    }

    public override void Proceed()
    {
        BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<games.BattleForNiria.Client.Networking.PetUpdateStrategy>().ChargeEnergy();
    }
}
