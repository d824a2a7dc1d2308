/*
 * A purchase of an item by ID. Its icon is looked up under Items/ plus the ID, and Proceed asks
 * ShopStrategy to buy that ID.
 */
using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;

/// <summary>
/// Покупка вещи.
/// </summary>
public class ItemPurchase : Purchase
{
    public ItemPurchase( Money cost, string name, string id )
        : base( cost, name )
    {
        ID = id;
    }

    public string ID { get; private set; }

    public override string DisplayedBillingText
    {
        // Name fills {0}, Cost fills {1}, and a literal {0} fills {2}, which PurchaseManager later
        // replaces with the missing money.
        get { return string.Format( LocalizedData.GetString( "Code.ItemPurchase.Purchase" ), Name, Cost, "{0}" ); }
    }

    public override string IconPath
    {
        get { return string.Format("Items/{0}", ID); }
    }

    public override void Proceed()
    {
        BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ShopStrategy>().BuyItem( ID );
    }
}
