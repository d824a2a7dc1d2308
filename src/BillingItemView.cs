/*
 * A list row whose button starts a store purchase of itemId and plays a click sound.
 */
using System;

public class BillingItemView : UIListItemContainer
{
    public UIButton buyButton;
    public SpriteText buyLabel;
    public string itemId = String.Empty;

    void BuyItem()
    {
        InAppUtility.PurchaseProduct( itemId );
        SoundPlayer.PlaySound( "ButtonClick" );
    }

    protected override void Awake()
    {
        base.Awake();
        // The button finds BuyItem by its name, so renaming the method breaks the click.
        buyButton.scriptWithMethodToInvoke = this;
        buyButton.methodToInvoke = "BuyItem";
    }
}
