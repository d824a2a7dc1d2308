/*
 * A medal purchase that keeps the item ID and icon path of ItemPurchase. It has its own
 * confirmation text and is sent through PetUpdateStrategy.BuyMedal.
 */
using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;

/// <summary>
/// Покупка медали.
/// </summary>
public class MedalPurchase : ItemPurchase
{
    public MedalPurchase( Money cost, string name, string id ) : base( cost, name, id )
    {
    }

    public override string DisplayedBillingText
    {
        get { return string.Format( LocalizedData.GetString( "Code.MedalPurchase.Purchase" ), Name, Cost, "{0}" ); }
    }

    public override void Proceed()
    {
        BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<games.BattleForNiria.Client.Networking.PetUpdateStrategy>().BuyMedal( ID);
    }
}
