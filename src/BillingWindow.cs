/*
 * Shows the store products from the billing configuration and reports how a purchase ends.
 * Initialize builds the slots and the icon; a slot click goes to PurchaseItem, which asks the
 * store to buy and locks the window. The outcome returns through static events of InAppUtility and
 * CommonAuthorisedStrategy, which are subscribed only while the window is enabled. Each handler
 * unlocks the window and, except for the product list, raises this window's matching event.
 * Locking and unlocking swap the info label and the scroll list along world z and toggle the close
 * button, so they must come in pairs.
 */
using System;

using UnityEngine;

using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;
using JsonFx.Json;

public class BillingWindow : MonoBehaviour
{
    /// <summary>
    /// Возникает в результате успешной покупки.
    /// </summary>
    public event System.EventHandler PurchaseSuccess;

    /// <summary>
    /// Возникает в случае ошибки оплаты.
    /// </summary>
    public event System.EventHandler PurchaseFailed;

    /// <summary>
    /// Возникает в результате отмены покупки. 
    /// </summary>
    public event System.EventHandler PurchaseCanceled;

    /// <summary>
    /// Raised by CloseWindow after the object is scheduled for destruction.
    /// </summary>
    public event System.EventHandler WindowClosed;
      
    [SerializeField]
    private UIScrollList scrollList;
    [SerializeField]
    private GameObject coin;
    [SerializeField]
    private GameObject coinPrize;
    [SerializeField]
    private GameObject diamond;
    [SerializeField]
    private GameObject diamondPrize;
    [SerializeField]
    private GameObject slotPrefab;
    [SerializeField]
    private GameObject lockObject;
    [SerializeField]
    private SpriteText captionLabel;
    [SerializeField]
    private SpriteText infoLabel;
    [SerializeField]
    private Transform iconPivot;
    [SerializeField]
    private UIButton closeButton;
    private GameObject icon;

    /// <summary>
    /// Автоматическое закрытие после покупки или попытки покупки.
    /// </summary>
    public bool AutoClose { get; private set; }

    /// <summary>
    /// Wires the close button to CloseWindow by method name, so renaming CloseWindow breaks the
    /// button.
    /// </summary>
    protected void Start()
    {
        closeButton.methodToInvoke = "CloseWindow";
        closeButton.scriptWithMethodToInvoke = this;
    }

    /// <summary>
    /// Caption and icon come from each call, but the product list always comes from the global
    /// billing configuration. autoclose is only stored for callers to read, and showCloseButton
    /// also toggles lockObject.
    /// </summary>
    public void Initialize( string caption, string iconPath, bool autoclose, bool showCloseButton )
    {
        // Pushes the info label back by 10000 so the lock below, which brings it forward by the
        // same amount, leaves it in its normal place.
        infoLabel.transform.Translate( 0, 0, 10000, Space.World );
        // The lock comes before the product request because GetAvailablePurchases raises
        // ProductListReceived right away, and that handler unlocks the window.
        LockPurchasingWindow( LocalizedData.GetString( "Code.BillingWindow.DownloadingPurchases" ) );
        InAppUtility.GetAvailablePurchases();
        captionLabel.Text = caption;
        closeButton.gameObject.SetActiveRecursively( showCloseButton );
        lockObject.SetActiveRecursively( showCloseButton );
        icon = (GameObject)Instantiate( Resources.Load( iconPath ) );
        icon.transform.parent = iconPivot;
        icon.transform.localPosition = new Vector3( 0, 0, -1 );
        AutoClose = autoclose;
        InitializeScrollList();
    }

    /// <summary>
    /// Called by a slot's buy button. The window stays locked until a purchase event from the store
    /// or the server unlocks it.
    /// </summary>
    public void PurchaseItem( string id )
    {
        InAppUtility.PurchaseProduct( id );
        LockPurchasingWindow( LocalizedData.GetString( "Code.BillingWindow.CompletingPurchase" ) );
    }

    /// <summary>
    /// Handlers for the static events are added here and removed in OnDisable, so a disabled or
    /// destroyed window is not called back.
    /// </summary>
    protected void OnEnable()
    {
        InAppUtility.ProductListReceived += InAppUtility_ProductListReceived;
        InAppUtility.PurchaseFailed += InAppUtility_PurchaseFailed;
        InAppUtility.PurchaseCanceled += InAppUtility_PurchaseCanceled;

        CommonAuthorisedStrategy.PurchaseSucceded += CommonAuthorisedStrategy_PurchaseSucceded;
        CommonAuthorisedStrategy.PurchaseFailed += CommonAuthorisedStrategy_PurchaseFailed;
    }

    protected void OnDisable()
    {
        InAppUtility.ProductListReceived -= InAppUtility_ProductListReceived;
        InAppUtility.PurchaseFailed -= InAppUtility_PurchaseFailed;
        InAppUtility.PurchaseCanceled -= InAppUtility_PurchaseCanceled;

        CommonAuthorisedStrategy.PurchaseSucceded -= CommonAuthorisedStrategy_PurchaseSucceded;
        CommonAuthorisedStrategy.PurchaseFailed -= CommonAuthorisedStrategy_PurchaseFailed;
    }

    /// <summary>
    /// Destroy takes effect only after the current frame's update, so raising WindowClosed
    /// afterwards still reaches listeners.
    /// </summary>
    protected void CloseWindow()
    {
        SoundPlayer.PlaySound( "ButtonClick" );
        Destroy( gameObject );
        OnWindowClosed( System.EventArgs.Empty );
    }

    protected virtual void OnPurchaseSuccess( System.EventArgs e )
    {
        if ( PurchaseSuccess != null )
            PurchaseSuccess( this, e );
    }

    protected virtual void OnPurchaseFailed( System.EventArgs e )
    {
        if ( PurchaseFailed != null )
            PurchaseFailed( this, e );
    }

    protected virtual void OnPurchaseCanceled( System.EventArgs e )
    {
        if ( PurchaseCanceled != null )
            PurchaseCanceled( this, e );
    }
    protected virtual void OnWindowClosed( System.EventArgs e )
    {
        if ( WindowClosed != null )
            WindowClosed( this, e );
    }

    /// <summary>
    /// Builds one slot per BillingInfo. The main amount prefers Virtual over Real: Virtual 100 with
    /// Real 5 shows "100" with a coin, Real 5 alone shows "5" with a diamond, and neither above
    /// zero throws FormatException. The extra amount follows the same order with the prize icons.
    /// </summary>
    private void InitializeScrollList()
    {
        foreach ( BillingInfo info in Game.Configuration.BillingConfig.Data )
        {
            GameObject billingSlotObject = (GameObject)Instantiate( slotPrefab );
            BillingSlotView billingSlotView = billingSlotObject.GetComponent<BillingSlotView>();
            billingSlotView.Controller = this;
            string mainText = string.Empty;
            string extraText = string.Empty;
                
            // Для основного элемента должна быть заполнена одни из пар Virtual/Real,
            // Для extra - ExtraVirtual/ExtraReal
            GameObject mainIcon = null;
            GameObject extraIcon = null;
            if ( info.Virtual > 0 )
            {
                mainText = info.Virtual.ToString();
                mainIcon = (GameObject)Instantiate( coin );
            }
            else if ( info.Real > 0 )
            {
                mainText = info.Real.ToString();
                mainIcon = (GameObject)Instantiate( diamond );
            }
            else
            {
                throw new System.FormatException( "Wrong configuration format in BillingConfig. ProductId:" + info.ProductId );
            }
            if ( info.ExtraVirtual > 0 )
            {
                extraText = info.ExtraVirtual.ToString();
                extraIcon = (GameObject)Instantiate( coinPrize );
            }
            else if ( info.ExtraReal > 0 )
            {
                extraText = info.ExtraReal.ToString();
                extraIcon = (GameObject)Instantiate( diamondPrize );
            }

            mainIcon.transform.parent = billingSlotView.mainIcon;
            mainIcon.transform.localPosition = new Vector3( 0, 0, -1 );
            extraIcon.transform.parent = billingSlotView.extraIcon;
            extraIcon.transform.localPosition = new Vector3( 0, 0, -1 );
            billingSlotView.mainLabel.Text = mainText;
            billingSlotView.extraLabel.Text = extraText;
            // This is the id the slot's button later sends to PurchaseItem.
            billingSlotView.ProductId = info.ProductId;
            //по дефолту выводим как %.00
            string price = info.Price.ToString( "0.00" );
            // Example: a Price of 99 gives "99.00", whose part after the dot is "00", so the label
            // reads "99" and the currency. A Price of 1.5 gives "1.50" and keeps both decimals.
            var splittedPrice = price.Split('.');
            //если копеек нет - убираем их вывод
            if (splittedPrice[1] == "00")
            {
                price = string.Format( "{0} {1}", info.Price, Game.Configuration.BillingConfig.Currency);
           }
            else
            {
                price = string.Format("{0:0.00} {1}", info.Price, Game.Configuration.BillingConfig.Currency);
            }
            billingSlotView.costLabel.Text = price;

            scrollList.AddItem( billingSlotObject );
        }
    }

    /// <summary>
    /// Disables closing and sets the text. It then moves the info label forward and the scroll list
    /// back by 10000 on world z. UnlockPurchasingWindow reverses each move, so an unmatched call of
    /// either leaves both offset.
    /// </summary>
    private void LockPurchasingWindow( string text )
    {
        closeButton.controlIsEnabled = false;
        infoLabel.Text = text;
        infoLabel.transform.Translate( 0, 0, -10000, Space.World );
        scrollList.transform.Translate( 0, 0, 10000, Space.World );
    }

    private void UnlockPurchasingWindow()
    {
        closeButton.controlIsEnabled = true;
        scrollList.transform.Translate( 0, 0, -10000, Space.World );
        infoLabel.transform.Translate( 0, 0, 10000, Space.World );
    }

    /// <summary>
    /// Server results arrive here once InAppUtility has forwarded a verified purchase. The window
    /// unlocks before its own listeners run.
    /// </summary>
    private void CommonAuthorisedStrategy_PurchaseSucceded( object sender, System.EventArgs e )
    {
        UnlockPurchasingWindow();
        OnPurchaseSuccess( System.EventArgs.Empty );
    }

    private void CommonAuthorisedStrategy_PurchaseFailed( object sender, System.EventArgs e )
    {
        UnlockPurchasingWindow();
        OnPurchaseFailed( System.EventArgs.Empty );
    }

    /// <summary>
    /// Only unlocks the window. The event carries no product data, and the slots come from the
    /// configuration.
    /// </summary>
    private void InAppUtility_ProductListReceived( object sender, System.EventArgs e )
    {
        UnlockPurchasingWindow();
    }

    /// <summary>
    /// Store-side failure and cancel come from the Android billing plugin and are forwarded by
    /// InAppUtility.
    /// </summary>
    private void InAppUtility_PurchaseFailed( object sender, System.EventArgs e )
    {
        UnlockPurchasingWindow();
        OnPurchaseFailed( System.EventArgs.Empty );
    }

    private void InAppUtility_PurchaseCanceled( object sender, System.EventArgs e )
    {
        UnlockPurchasingWindow();
        OnPurchaseCanceled( System.EventArgs.Empty );
    }
}
