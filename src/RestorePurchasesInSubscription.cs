/*
 * Runs a store purchase restore from the subscription dialog. Restore locks the screen, attaches
 * the two PlatformServices result handlers and starts the restore. The finished handler closes the
 * dialog when a subscription results, or otherwise hides this object. Both handlers unlock the
 * screen and detach themselves.
 */
using TaldeDex;
using UnityEngine;

public class RestorePurchasesInSubscription : MonoBehaviour
{
    [SerializeField]
    private SubscriptionDialog subDialog;
    public void Restore()
    {
        // Each of the two result handlers releases this lock.
        Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);

        // The handlers are attached before RestorePurchases is called, so a result raised during
        // that call still reaches them. Each handler detaches them afterwards, so calling Restore
        // again does not subscribe them twice.
        RegisterCallbacks(true);
        Services.GetInstance().GetStore().RestorePurchases();
    }

    private void RegisterCallbacks(bool register)
    {
        if (register)
        {
            PlatformServices.OnRestorePurchasesFinished += OnRestorePurchasesFinished;
            PlatformServices.OnRestorePurchasesFailed += OnRestorePurchasesFailed;
        }
        else
        {
            PlatformServices.OnRestorePurchasesFinished -= OnRestorePurchasesFinished;
            PlatformServices.OnRestorePurchasesFailed -= OnRestorePurchasesFailed;
        }
    }

    void OnRestorePurchasesFinished()
    {
        Log.d("OnRestorePurchasesFinished");

        Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);
        // The subscription state is refreshed first, so that IsSubscribed below reads the state
        // after the restore.
        Singleton<SubscriptionManager>.GetInstance().CheckSubscription();

        if (Singleton<SubscriptionManager>.GetInstance().IsSubscribed())
        {
            Log.i("RestorePurchases: Subscription succeeded!");
            subDialog.CloseScreen();
        }
        else
        {
            // When no subscription is found, only this component's GameObject is hidden and the
            // dialog stays open.
            gameObject.SetActive(false);
        }

        RegisterCallbacks(false);
    }

    void OnRestorePurchasesFailed(string error)
    {
        Log.d("OnRestorePurchasesFailed: " + error);

        Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);

        RegisterCallbacks(false);
    }

    /// <summary>
    /// This detaches the handlers if the object is destroyed while a restore is still pending.
    /// Removing a handler that is not attached leaves a C# event unchanged.
    /// </summary>
    void OnDestroy()
    {
        RegisterCallbacks(false);
    }
}
