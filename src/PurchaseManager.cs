/*
 * Coordinates in-game purchases. BuyProduct keeps one pending Purchase and the balance it was
 * given. If that balance covers the cost, it asks for confirmation or proceeds at once; otherwise
 * it opens a BillingWindow showing the shortfall. Store success runs the check again, while
 * cancel, failure or closing clear the pending purchase and raise PurchaseCanceled. Coroutines
 * wait for confirmation dialogs by polling the message box every frame, and callers learn the
 * outcome from the static PurchaseSuccess and PurchaseCanceled events.
 */
using System.Collections;
using System.Collections.Generic;

using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;

using UnityEngine;


public class PurchaseManager : BaseGenericSingleton<PurchaseManager>
{
    /// <summary>
    /// The balance given with the pending purchase; it is not refreshed between checks.
    /// </summary>
    private Money Balance;
    /// <summary>
    /// While this is non-null, further BuyProduct calls are refused; ClearPurchaseData resets it.
    /// </summary>
    private Purchase PurchaseToProceed;
    /// <summary>
    /// The most recently opened billing window; the handlers destroy this one.
    /// </summary>
    private BillingWindow billingWindowInstance;
    [SerializeField]
    private GameObject billingWindowPrefab;

    /// <summary>
    /// Ставит процесс покупки энергии в очередь на выполнение.
    /// </summary>
    public void BuyEnergy()
    {
        var cost = new Money( Game.Configuration.BillingConfig.EnergyCostReal, 0 );

        var messageBoxConfirm = new MessageBoxConfirm( string.Format( LocalizedData.GetString( "Code.PurchaseManager.RestoreEnergy" ), cost ), MessageBoxButtons.YesNo );
        // Asks first and only then builds the EnergyPurchase, passing conformation false so the
        // user is not asked twice.
        StartCoroutine( DecideBuyEnergy( MessageBox.Show( messageBoxConfirm ) ) );
    }

    /// <summary>
    /// Ставит процесс покупки внутриигровой валюты в очередь на выполнение.
    /// </summary>
    public void BuyMoney( bool isClosing )
    {
        // Opens the window for topping up with no pending purchase and with AutoClose off, so the
        // window stays open. A success then reaches BuyProduct with nothing pending and returns
        // early.
        var billingWindow = (GameObject)Instantiate( billingWindowPrefab );
        billingWindowInstance = billingWindow.GetComponent<BillingWindow>();
        billingWindowInstance.PurchaseSuccess += BillingWindowInstance_PurchaseSuccess;
        billingWindowInstance.PurchaseCanceled += BillingWindowInstance_PurchaseCanceled;
        billingWindowInstance.PurchaseFailed += BillingWindowInstance_PurchaseFailed;
        billingWindowInstance.WindowClosed += BillingWindowInstance_WindowClosed;
        billingWindowInstance.Initialize( LocalizedData.GetString( "Code.PurchaseManager.BuyCoinsNLearks" ), "Purchases/IconMoney", false, isClosing );
    }

    /// <summary>
    /// Ставит процесс покупки предмета в очередь на выполнение.
    /// </summary>
    /// <param name="purchase">Покупка предмета.</param>
    /// <param name="petBalance">Счет питомца.</param>
    public void BuyProduct( Purchase purchase, Money petBalance, bool conformation = true )
    {
        // Only one purchase runs at a time: a second call while one is pending is logged and
        // ignored, and its purchase is dropped.
        if ( PurchaseToProceed != null )
        {
            iPetLogger.LogWarning( iPetLogger.LogTypes.Domain, "Trying to buy more than one product at the same time" );
            return;
        }

        PurchaseToProceed = purchase;
        Balance = petBalance;

        BuyProduct( conformation );
    }

    public static event System.EventHandler PurchaseCanceled;
    public static event System.EventHandler PurchaseSuccess;

    private void BillingWindowInstance_PurchaseCanceled( object sender, System.EventArgs e )
    {
        ClearPurchaseData();
        OnPurchaseCanceled( System.EventArgs.Empty );
    }

    private void BillingWindowInstance_PurchaseFailed( object sender, System.EventArgs e )
    {
        var boxInfo = new MessageBoxInfo( LocalizedData.GetString( "Code.PurchaseManager.PurchaseError" ), false );
        MessageBox.Show( boxInfo );
        if ( ( (BillingWindow)sender ).AutoClose )
            Object.Destroy( billingWindowInstance.gameObject );
        ClearPurchaseData();
        // The failure is reported outward as PurchaseCanceled, after the error box.
        OnPurchaseCanceled( System.EventArgs.Empty );
    }

    private void BillingWindowInstance_PurchaseSuccess( object sender, System.EventArgs e )
    {
        if ( ( (BillingWindow)sender ).AutoClose )
            Object.Destroy( billingWindowInstance.gameObject );
        // Retries the pending purchase against the stored Balance, without another confirmation.
        BuyProduct( false );
    }

    private void BillingWindowInstance_WindowClosed( object sender, System.EventArgs e )
    {
        if ( ( (BillingWindow)sender ).AutoClose )
            Object.Destroy( billingWindowInstance.gameObject );
        ClearPurchaseData();
        OnPurchaseCanceled( System.EventArgs.Empty );
    }

    private void BuyProduct( bool conformation )
    {
        // Returns only when both fields are null, as when BuyMoney opened the window with nothing
        // pending.
        if ( Balance == null && PurchaseToProceed == null )
            return;
        // Both currencies must be covered. A balance of Real 3 and Virtual 100 against a cost of
        // Real 5 and Virtual 0 fails on Real and opens the billing window.
        if ( Balance.Real >= PurchaseToProceed.Cost.Real && Balance.Virtual >= PurchaseToProceed.Cost.Virtual )
        {
            // Достаток есть - но доизем подтверждение.
            if ( conformation )
            {
                var messageBoxConfirm = new MessageBoxConfirm( string.Format( LocalizedData.GetString( "Code.PurchaseManager.SureToBuy" ), PurchaseToProceed.Name ), MessageBoxButtons.YesNo );
                StartCoroutine( DecideBuyItem( MessageBox.Show( messageBoxConfirm ) ) );
            }
            else
            {
                // The pending data is cleared before PurchaseSuccess is raised, so listeners may
                // start a new purchase.
                PurchaseToProceed.Proceed();
                ClearPurchaseData();
                OnPurchaseSuccess( System.EventArgs.Empty );
            }
        }
        else
        {
            // По денегам не хватает - вылезет панелька с покупкой алмазов - при покупке сумма опять списывается
            var billingWindow = (GameObject)Instantiate( billingWindowPrefab );
            billingWindowInstance = billingWindow.GetComponent<BillingWindow>();
            billingWindowInstance.PurchaseSuccess += BillingWindowInstance_PurchaseSuccess;
            billingWindowInstance.PurchaseCanceled += BillingWindowInstance_PurchaseCanceled;
            billingWindowInstance.PurchaseFailed += BillingWindowInstance_PurchaseFailed;
            billingWindowInstance.WindowClosed += BillingWindowInstance_WindowClosed;
            var missingMoney = PurchaseToProceed.Cost - Balance;

            // The shortfall fills the literal {0} left in DisplayedBillingText. With AutoClose
            // true, the handlers destroy the window after success, failure or closing.
            billingWindowInstance.Initialize( string.Format( PurchaseToProceed.DisplayedBillingText , missingMoney ), PurchaseToProceed.IconPath, true, true );
        }
    }

    private void ClearPurchaseData()
    {
        PurchaseToProceed = null;
        Balance = null;
    }

    /// <summary>
    /// Waits frame by frame for an answer. Yes proceeds and raises PurchaseSuccess as soon as the
    /// request is sent, No raises PurchaseCanceled, and every answer clears the pending purchase.
    /// </summary>
    private IEnumerator DecideBuyItem( MessageBox mb )
    {
        while ( mb.Result == DialogResult.None )
        {
            yield return null;
        }
        if ( mb.Result == DialogResult.No )
        {
            OnPurchaseCanceled( System.EventArgs.Empty );
        }
        if ( mb.Result == DialogResult.Yes && PurchaseToProceed != null )
        {
            PurchaseToProceed.Proceed();
            OnPurchaseSuccess( System.EventArgs.Empty );
        }

        ClearPurchaseData();
    }

    private IEnumerator DecideBuyEnergy( MessageBox mb )
    {
        while ( mb.Result == DialogResult.None )
        {
            yield return null;
        }
        if ( mb.Result == DialogResult.Yes )
        {
            Purchase purchase = new EnergyPurchase( new Money( Game.Configuration.BillingConfig.EnergyCostReal, 0 ), "Энергия" );
            BuyProduct( purchase, Game.MyPet.Balance, false );
        }
        if ( mb.Result == DialogResult.No )
        {
            OnPurchaseCanceled( System.EventArgs.Empty );
        }
    }

    private void OnPurchaseCanceled( System.EventArgs e )
    {
        if ( PurchaseCanceled != null )
            PurchaseCanceled( this, e );
    }

    private void OnPurchaseSuccess( System.EventArgs e )
    {
        if ( PurchaseSuccess != null )
            PurchaseSuccess( this, e );
    }
}
