/*
 * One product slot in the billing list. Its button hands ProductId to the owning BillingWindow,
 * which starts the store purchase and locks itself.
 */
using UnityEngine;

public class BillingSlotView : UIListItemContainer
{
    [SerializeField]
    private UIButton buyButton;
    public SpriteText mainLabel;
    public Transform mainIcon;
    public SpriteText extraLabel;
    public Transform extraIcon;
    public SpriteText costLabel;
    public string ProductId { get; set; }

    /// <summary>
    /// Must be set before the button is clicked; BillingWindow assigns it when it builds the slot.
    /// </summary>
    public BillingWindow Controller { get; set; }

    protected override void Awake()
    {
        base.Awake();
        buyButton.methodToInvoke = "Buy";
        buyButton.scriptWithMethodToInvoke = this;
    }

    protected void Buy()
    {
        Controller.PurchaseItem( ProductId );
        SoundPlayer.PlaySound( "ButtonClick" );
    }
}
