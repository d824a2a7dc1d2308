// Stand-in for the prime31 in-app billing plug-in for Android (IABAndroid, IABAndroidManager): no store is reached, so every purchase fails unpaid.
using System;
using System.Collections;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

public static class IABAndroid
{
    public static string PublicKey { get; private set; }

    public static bool BillingServiceRunning { get; private set; }

    public static void init(string publicKey)
    {
        PublicKey = publicKey;
        BillingServiceRunning = true;
    }

    public static void stopBillingService()
    {
        PublicKey = null;
        BillingServiceRunning = false;
    }

    public static void purchaseProduct(string productId)
    {
        IABAndroidManager.OnPurchaseFailed(productId, "Billing is not available: no store is reached, nothing was paid.");
    }
}

public static class IABAndroidManager
{
    public static event Action<Hashtable> purchaseSignatureVerifiedEvent;

    public static event Action<string, string> purchaseCancelledEvent;

    public static event Action<string, string> purchaseFailedEvent;

    internal static void OnPurchaseFailed(string productId, string developerPayload)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(productId, developerPayload);
        }
    }

    // For tests only (internal, visible to the Tests assembly): the game cannot raise a verified purchase.
    internal static void RaisePurchaseSignatureVerified(Hashtable payload)
    {
        if (purchaseSignatureVerifiedEvent != null)
        {
            purchaseSignatureVerifiedEvent(payload);
        }
    }
}
