/*
 * Subscription offer dialog. Start counts each showing in a persisted memento and reports it, then
 * waits for services and SubscriptionManager before filling the button subtitle and legal text
 * with the localized formats and the product price. Update re-evaluates the hard paywall from
 * campaign data every 0.3 seconds to show or hide the skip button, and sends campaign metrics
 * once. Subscribe hands the purchase to SubscriptionManager with the screen locked, and
 * OnSubCallback unlocks it. A successful purchase and Skip both end in CloseScreen, which invokes
 * the close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using TaldeDex.Internal;
using System;

public class SubscriptionDialog : MonoBehaviour 
{
    private const int SAVE_VERSION = 0;
    private const string SAVE_KEY = "SUBSCRIPTIONDIALOG";
    private Memento _memento;

    private const string SUBS_SCREEN_LEGALTEXT = "SUBS_SCREEN_LEGALTEXT";
    private const string SUBS_SCREEN_STORE = "SUBS_SCREEN_ANDROID_STORE";
    private const string SUBS_SCREEN_BUTTON_TITLE = "SUBS_SCREEN_BUTTON_SUBTITLE";

    private System.Action closeCallback;

    [SerializeField] private Text coinsLabel;
    [SerializeField] private Text buttonSubtitleLabel;
    [SerializeField] private Text priceLabel;
    [SerializeField] private Text legalsLabel;
    [SerializeField] private GameObject skipButton;

    private string displayPrice;
    private string storeType;
    private string buttonSubtitleFormatted;
    private string legalsFormatted;

    private const int SUBSCRIPTION_FEATURE_INDEX = 0;
    private bool gameMetricsSetted = false;
    private bool hardPaywall = false;

    /// <summary>
    /// A campaign name ending with any of these suffixes marks a hard paywall.
    /// </summary>
    private static readonly string[] HARD_PAYWALL_CAMPAIGNS = new string[]
    {
        "_Hard"
    };

    [System.Serializable]
    public class Memento
    {
        public int shownCounter = 0;
    }

    /// <summary>
    /// Loads or registers the memento on first access, so Start can increment it without a separate
    /// setup step.
    /// </summary>
    private Memento memento
    {
        get
        {
            if (_memento == null)
            {
                LoadMementoFromStorage();
            }

            return _memento;
        }
    }

    void LoadMementoFromStorage()
    {
        IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
        if (persistentStorage.HasKey(SAVE_KEY) &&
            persistentStorage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            this._memento = persistentStorage.Load<Memento>(SAVE_KEY, false);
        }
        else
        {
            this._memento = new Memento();
            persistentStorage.Register<Memento>(SAVE_KEY, this._memento, SAVE_VERSION,
                false);
        }
    }

    public void Setup(Action closeCallback)
    {
        this.closeCallback = closeCallback;
    }

    IEnumerator Start()
    {
        this.memento.shownCounter ++;
        Services.GetInstance().GetAnalytics().SendEvent("Subscribe_appstore",
            "SubscriptionShown", "SusbscriptionShown PamphletScreen SHOWNCOUNTER_" + this.memento.shownCounter, 1);
        
        // Polls each frame until both the services and SubscriptionManager report ready. Only then
        // is the product listing read.
        while(!Services.GetInstance().AllInitReady || !Singleton<SubscriptionManager>.GetInstance().isReady)
        {
            yield return new WaitForEndOfFrame ();
        }

        ProductListing listing = Singleton<SubscriptionManager>.GetInstance().GetProductListing(SUBSCRIPTION_FEATURE_INDEX);
        displayPrice = listing.displayPrice;
        storeType = Services.GetInstance().GetI18NSupport().LocalizeString(SUBS_SCREEN_STORE);
        buttonSubtitleFormatted = Services.GetInstance().GetI18NSupport().LocalizeString(SUBS_SCREEN_BUTTON_TITLE);
        legalsFormatted = Services.GetInstance().GetI18NSupport().LocalizeString(SUBS_SCREEN_LEGALTEXT);

        // The localized strings are format templates. The subtitle gets the price as {0}, and the
        // legal text gets the price as {0} and the store name as {1}.
        buttonSubtitleLabel.text = string.Format(buttonSubtitleFormatted, displayPrice);
        legalsLabel.text = string.Format(legalsFormatted, displayPrice, storeType);

        AkSoundEngine.PostEvent("music_pack_opening", this.gameObject);
    }

    private const float CHECK_X_INTERVAL = 0.3f;

    private bool interactable = true;

    /// <summary>
    /// Starts at the interval, so the very first Update already runs the paywall check.
    /// </summary>
    private float checkXTimer = CHECK_X_INTERVAL;

    /// <summary>
    /// Counts down one per frame. Once it drops below zero (the ninth frame) and services are
    /// ready, displayPrice is refreshed and the count resets to 8. The labels keep the text they
    /// were given in Start.
    /// </summary>
    private int afterRequest = 8;

    private void Update()
    {
        checkXTimer += Time.deltaTime;
        if (checkXTimer >= CHECK_X_INTERVAL)
        {
            checkXTimer = 0;
            Campaign[] campaigns = Services.GetInstance().GetCampaignReceiver().GetCampaigns();
            hardPaywall = HardPaywall(campaigns);
            // The skip button is hidden whenever an invited campaign is a hard paywall, leaving
            // Subscribe as the only way out.
            skipButton.SetActive(!hardPaywall);

            SetGameMetrics();
        }

        afterRequest --;
        if (Services.GetInstance().AllInitReady && (afterRequest < 0))
        {
            afterRequest = 8;
            ProductListing listing = Singleton<SubscriptionManager>.GetInstance().GetProductListing(SUBSCRIPTION_FEATURE_INDEX);
            displayPrice = listing.displayPrice;
        }
    }

    public void Subscribe()
    {
        // Cleared while a purchase is pending, so Skip and repeated Subscribe taps are ignored
        // until OnSubCallback runs.
        if (!interactable)
        {
            return;
        }

        SetInteractable(false);
        Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);
        Singleton<SubscriptionManager>.GetInstance().Subscribe(Singleton<SubscriptionManager>.GetInstance().GetFeature(SUBSCRIPTION_FEATURE_INDEX), OnSubCallback);
    }

    public void Skip()
    {
        if (!interactable)
        {
            return;
        }

        CloseScreen();
    }

    private void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
    }

    public void CloseScreen()
    {
        AkSoundEngine.PostEvent("music_pack_opening_stop", this.gameObject);

        // SetGameMetrics sends at most once per dialog, so this call only matters if the Update
        // check has not already run.
        SetGameMetrics();

        Destroy(gameObject);
        if (closeCallback != null)
        {
            closeCallback();
        }
    }

    private void SetGameMetrics()
    {
        if (gameMetricsSetted)
            return;

        Services.GetInstance().GetGameMetrics().SetVariable("HardPayWall", hardPaywall ? 1 : 0);

        string campaignName = GetInvitedCampaign(Services.GetInstance().GetCampaignReceiver().GetCampaigns());
        // When there is no invited campaign, the result is reported as "Organic".
        if (campaignName != string.Empty)
        {
            Services.GetInstance().GetAnalytics().SendEvent("Campaign",
                "CampaignName", campaignName, 1);
        }
        else
        {
            Services.GetInstance().GetAnalytics().SendEvent("Campaign",
                "CampaignName", "Organic", 1);
        }

        if (hardPaywall)
        {
            Services.GetInstance().GetAnalytics().SendEvent("HardPayWallUser",
                "HardPayWallUser", "true", 1);
        }

        gameMetricsSetted = true;
    }

    private void OnSubCallback(bool success)
    {
        // Runs on both outcomes. It restores input and releases the lock taken in Subscribe, and
        // the dialog stays open after a failure so the user can retry or skip.
        SetInteractable(true);
        Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);

        if (success)
        {
            Log.i("Subscription succeeded!");
            CloseScreen();
        }
        else
        {
            Log.i("Subscription failed.");
        }
    }

    /// <summary>
    /// Matches on the name suffix. For example "Spring_Hard" ends with "_Hard" and counts.
    /// </summary>
    private static bool IsHardPaywalled(string campaignName)
    {
        if (HARD_PAYWALL_CAMPAIGNS == null || HARD_PAYWALL_CAMPAIGNS.Length == 0)
        {
            return false;
        }

        foreach (string hardPaywallTag in HARD_PAYWALL_CAMPAIGNS)
        {
            if (campaignName.EndsWith(hardPaywallTag))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only campaigns the user was invited through are checked. A null array counts as no hard
    /// paywall.
    /// </summary>
    public static bool HardPaywall(Campaign[] campaigns)
    {
        if (campaigns == null)
        {
            return false;
        }

        foreach (Campaign campaign in campaigns)
        {
            if (campaign.WasInvited() && IsHardPaywalled(campaign.campaignName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the name of the first invited campaign in array order, or an empty string when there
    /// is none.
    /// </summary>
    public static string GetInvitedCampaign(Campaign[] campaigns)
    {
        if (campaigns == null)
        {
            return string.Empty;
        }

        foreach (Campaign campaign in campaigns)
        {
            if (campaign.WasInvited())
            {
                return campaign.campaignName;
            }
        }
        return string.Empty;
    }
}
