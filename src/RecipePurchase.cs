/*
 * A recipe purchase that reuses the item ID and icon path of ItemPurchase, with its own text. Its
 * Proceed buys and learns the recipe through PetUpdateStrategy.
 */
using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;

/// <summary>
/// Покупка рецепта.
/// </summary>
public class RecipePurchase : ItemPurchase
{
    public RecipePurchase( Money cost, string name, string id ) : base( cost, name, id )
    {
    }

    public override string DisplayedBillingText
    {
        get { return string.Format( LocalizedData.GetString( "Code.RecipePurchase.Purchase" ), Name, Cost, "{0}" ); }
    }

    public override void Proceed()
    {
        BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<games.BattleForNiria.Client.Networking.PetUpdateStrategy>().BuyAndLearnRecipe( ID);
    }
}
