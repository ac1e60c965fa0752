/*
 * A persistent singleton that tracks whether the user is subscribed and runs one purchase at a
 * time. Start waits for services and the store, then sets the subscribed state from the store's
 * feature flags and marks itself ready. Subscribe maps a feature to its SKU and, when not
 * subscribed, Buy hooks the platform purchase events and starts the purchase. The event handlers
 * ignore other SKUs. CleanupPurchase clears the working SKU, unhooks the events and invokes the
 * stored callback once with the subscribed state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeDex;
using TaldeDex.Internal;
using System.IO;
using System;

public class SubscriptionManager : Singleton<SubscriptionManager>
{
    private struct Subscription
    {
        public string sku;
        public string feature;
    }

    /// <summary>
    /// GetFeature and GetProductListing index this array, so any index other than 0 is out of
    /// range.
    /// </summary>
    private static readonly Subscription[] SUBS = new Subscription[]
    {
        new Subscription () { sku = "floyds.subs.weekly", feature = "subs_weekly" }
    };

    private Action<bool> onSubscriptionCallback = null;

    private bool subscribed = false;

    private string workingSku;

    public static int sessionCounter = 0;

    public bool isReady = false;

    private static readonly string SUBSCRIPTION_PREFIX = "floyds.subs";

    protected override void Awake()
    {
        base.Awake();

        // Only the instance the Singleton base accepted survives scene loads.
        if (Singleton<SubscriptionManager>.instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    IEnumerator Start()
    {
        while (!Services.GetInstance().AllInitReady || !Services.GetInstance().GetStore().IsReady())
        {
            yield return null;
        }

        CheckSubscription();

        isReady = true;
    }

    public bool IsStoreAvailable()
    {
        IStore store = Services.GetInstance().GetStore();
        return store.IsReady() && store.HaveRealStoreProducts();
    }

    public bool IsSubscribed()
    {
        return subscribed;
    }

    public bool IsWorking()
    {
        return !string.IsNullOrEmpty(workingSku);
    }

    /// <summary>
    /// Ignored while a purchase is running and when no entry has this feature. When already
    /// subscribed, the callback is stored but no purchase starts.
    /// </summary>
    public void Subscribe(string feature, Action<bool> callback = null)
    {
        if (IsWorking())
        {
            return;
        }

        foreach (var sub in SUBS)
        {
            if (sub.feature != feature) continue;

            onSubscriptionCallback = callback;

            if (!subscribed)
            {
                Buy(sub.sku);
            }
            break;
        }
    }

    public void CheckSubscription()
    {
        IStore store = Services.GetInstance().GetStore();
        bool subsc = false;
        foreach (var sub in SUBS)
        {
            if (store.IsFeatureActive(sub.feature))
            {
                subsc = true;
                break;
            }
        }

        subscribed = subsc;
    }

    public string GetFeature(int idx)
    {
        return SUBS[idx].feature;
    }

    public ProductListing GetProductListing(int idx)
    {
        string sku = SUBS[idx].sku;
        ProductListing listing = Services.GetInstance().GetStore().GetProductListing(sku);
        return listing;
    }

    void Buy(string sku)
    {
        IStore store = Services.GetInstance().GetStore();
        if (!store.CanPurchase(sku))
        {
            // A SKU that cannot be purchased reports false at once, without setting workingSku or
            // hooking events.
            DoSubscriptionCallback(false);
            return;
        }

        workingSku = sku;

        RegisterCallbacks();
        store.StartPurchase(workingSku);
    }

    bool IsReceiptSubscribed(Stream receiptStream)
    {
        // Reads an Apple receipt and checks for a subscription whose product ID starts with
        // SUBSCRIPTION_PREFIX and is valid at the current UTC time.
        bool subscribed = AppleReceiptValidator.ReceiptHasValidSubscriptionAtTime(receiptStream, "com.fentaragames.floyds", SUBSCRIPTION_PREFIX, DateTime.UtcNow);
        Log.d("AppleReceipt: Subscription status by receipt: {0}", subscribed);
        return subscribed;
    }

    void OnPurchaseFailed(string sku)
    {
        Log.d("SubscriptionManager: OnPurchaseFailed " + sku + "(" + workingSku + ")");

        // Platform events for other SKUs are ignored, so only the purchase this manager started is
        // finished.
        if (sku != workingSku) return;

        CleanupPurchase();
    }

    void OnPurchaseSuccess(string sku)
    {
        Log.d("SubscriptionManager: OnPurchaseSuccess " + sku + "(" + workingSku + ")");

        if (sku != workingSku) return;

        string profilingAdition = "PamphletScreen" + " session_" + SubscriptionManager.sessionCounter;

        Services.GetInstance().GetAnalytics().SendEvent("Subscribe_appstore",
            "SubscriptionSuccess " + sku, "SubscriptionSuccess " + profilingAdition, 1);

        Services.GetInstance().GetAnalytics().SendQualityEvent("subscription_success_weekly");

        subscribed = true;
        CleanupPurchase();
    }

    void DoSubscriptionCallback(bool status)
    {
        if (onSubscriptionCallback != null)
        {
            onSubscriptionCallback(status);
        }

        // Cleared after the call, so each stored callback fires at most once.
        onSubscriptionCallback = null;
    }

    void CleanupPurchase()
    {
        workingSku = null;
        DeregisterCallbacks();
        // A failed purchase reports the current subscribed flag, which is false unless an earlier
        // check set it.
        DoSubscriptionCallback(subscribed);
    }

    void RegisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed += OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess += OnPurchaseSuccess;
    }

    void DeregisterCallbacks()
    {
        PlatformServices.OnPurchaseFailed -= OnPurchaseFailed;
        PlatformServices.OnPurchaseSuccess -= OnPurchaseSuccess;
    }
}
