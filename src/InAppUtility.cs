/*
 * Connects the Android billing plugin to the game. Plugin failure and cancel events are
 * republished as static events for billing windows. The signed data and signature of a verified
 * purchase are sent to the server through CommonAuthorisedStrategy. If the client is not
 * synchronized yet, the payload is kept in dict and sent when PhotonServer raises
 * ClientSynchronized. The billing service is started in OnEnable and stopped in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;

public class InAppUtility : MonoBehaviour
{
    /// <summary>
    /// Pending payload keyed by PhotonStrategy codes, or null when nothing waits. Only one payload
    /// is held, so a second verified purchase before synchronization replaces the first.
    /// </summary>
    private Dictionary<byte, string> dict;

    void OnEnable()
    {
        IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseCancelledEvent         += OnPurchaseCancelled;
        IABAndroidManager.purchaseFailedEvent            += purchaseFailedEvent;

        PhotonServer.ClientSynchronized += PhotonServer_ClientSynchronized;

        IABAndroid.init( "YOUR_MARKET_PUBLIC_KEY" );
    }

    void OnDisable()
    {
        IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseCancelledEvent         -= OnPurchaseCancelled;
        IABAndroidManager.purchaseFailedEvent            -= purchaseFailedEvent;

        PhotonServer.ClientSynchronized -= PhotonServer_ClientSynchronized;

        IABAndroid.stopBillingService();
    }

    /// <summary>
    /// Expects both signedData and signature in the payload; a missing key yields null, and the
    /// ToString call then throws.
    /// </summary>
    private void purchaseSignatureVerifiedEvent( Hashtable payload )
    {
        var signedData = payload["signedData"].ToString();
        var signature  = payload["signature"].ToString();

        Debug.Log( "purchaseSignatureVerifiedEvent" );

        dict = new Dictionary<byte, string>();
        dict.Add( ( byte )PhotonStrategy.SignedData, signedData );
        dict.Add( ( byte )PhotonStrategy.Signature, signature );

        // The payload is sent at once only when the client is synchronized; otherwise dict stays
        // set for PhotonServer_ClientSynchronized. Once sent, dict is cleared and set to null so
        // it is not sent twice.
        if ( BaseGenericSingleton<PhotonServer>.Instance.CurrentState.StateType == StateType.Synchronized )
        {
            CommonAuthorisedStrategy strategy = BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<CommonAuthorisedStrategy>();
            if ( strategy != null )
                strategy.ProceedPurchaseToServer( StoreId.Google, dict );

            dict.Clear();
            dict = null;
        }
    }

    /// <summary>
    /// Sends a payload kept from a purchase that was verified before synchronization, then drops
    /// it. Nothing happens when no payload waits.
    /// </summary>
    private void PhotonServer_ClientSynchronized( object sender, System.EventArgs e )
    {
        if ( dict != null )
        {
            CommonAuthorisedStrategy strategy = BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<CommonAuthorisedStrategy>();
            if ( strategy != null )
                strategy.ProceedPurchaseToServer( StoreId.Google, dict );

            dict.Clear();
            dict = null;
        }
    }

    // Listens for purchase fail events
    private void purchaseFailedEvent( string productId, string developerPayload )
    {
        iPetLogger.Log( iPetLogger.LogTypes.Domain, "purchaseFailedEvent, ProductId: " + productId );
        if ( PurchaseFailed != null )
            PurchaseFailed( this, new System.EventArgs() );
    }

    private void OnPurchaseCancelled( string productId, string developerPayload )
    {
        if ( PurchaseCanceled != null )
            PurchaseCanceled( this, System.EventArgs.Empty );
    }

    public static event System.EventHandler<System.EventArgs> ProductListReceived;
    public static event System.EventHandler<System.EventArgs> PurchaseFailed;
    public static event System.EventHandler<System.EventArgs> PurchaseCanceled;

    /// <summary>
    /// Raises ProductListReceived synchronously with a null sender and does not contact the store.
    /// </summary>
    public static void GetAvailablePurchases()
    {
        if ( ProductListReceived != null )
            ProductListReceived( null, new System.EventArgs() );
    }

    public static void GetAllSavedTransactions()
    {
    }

    /// <summary>
    /// Only starts the purchase. The outcome comes back later through the plugin events handled
    /// above.
    /// </summary>
    public static void PurchaseProduct( string productIdentifier )
    {
        IABAndroid.purchaseProduct( productIdentifier );
        // productIdentifier is the specified identifier you want to purchase
    }

    public static void RequestProductData( string[] productIdentifier )
    {
    }

    public static void RestoreCompletedTransactions()
    {
    }

    public static void ValidateAutoRenewableReceipt( string base64EncodedTransactionReceipt, string secret, bool isTest )
    {
    }

    public static void ValidateReceipt( string base64EncodedTransactionReceipt, bool isTest )
    {
    }
}
