// Stand-in for the prime31 in-app billing plug-in for Android (IABAndroid, IABAndroidManager): no store is reached, so every purchase fails unpaid on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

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

    // The store's answer reaches the game on a later frame, as the plug-in's messages from Java do.
    public static void purchaseProduct(string productId)
    {
        IABAndroidBridge.Later(() => IABAndroidManager.OnPurchaseFailed(productId, "Billing is not available: no store is reached, nothing was paid."));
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

internal class IABAndroidBridge : MonoBehaviour
{
    private static readonly Queue<Action> pending = new Queue<Action>();
    private static IABAndroidBridge bridge;

    internal static void Later(Action answer)
    {
        if (bridge == null)
        {
            pending.Clear();
            var go = new GameObject("IABAndroidManager");
            DontDestroyOnLoad(go);
            bridge = go.AddComponent<IABAndroidBridge>();
        }
        pending.Enqueue(answer);
    }

    private void Update()
    {
        for (int count = pending.Count; count > 0; count--)
        {
            pending.Dequeue()();
        }
    }
}
