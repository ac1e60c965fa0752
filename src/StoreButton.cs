/*
 * Keeps a store toggle in step with the store popup. Switching the toggle on asks UIWidgetMaker
 * for the shop screen. Popup open and close events named "Store" then store the screen, set
 * screenOpen, hide or show the button image, switch the UI camera and set the toggle to match. A
 * lock counter decides whether the toggle can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreButton : Singleton<StoreButton>
{
    Toggle toggle;
    bool screenOpen;
    GameObject storeScreen;

    Image image;

    int lockCounter;

    [SerializeField]
    GameObject storeNotifImage;

    /// <summary>
    /// Static, so once any instance has been clicked the notification stays hidden for every later
    /// instance in the same run.
    /// </summary>
    static bool storeClicked = false;

    const string STONE_SCREEN_NAME = "Store";

    void Start()
    {
        toggle = GetComponent<Toggle>();
        image = GetComponent<Image>();

        toggle.onValueChanged.AddListener(OnChangeToggle);

        if (storeNotifImage != null)
        {
            storeNotifImage.SetActive(!storeClicked);
        }

        EventDispatcher.onPopupOpen += onOpenScreen;
        EventDispatcher.onPopupClose += onCloseScreen;
    }

    protected override void OnDestroy()
    {
        EventDispatcher.onPopupOpen -= onOpenScreen;
        EventDispatcher.onPopupClose -= onCloseScreen;
    }

    public void OnChangeToggle(bool state)
    {
        // Checking screenOpen stops a loop: when onOpenScreen or onCloseScreen set toggle.isOn,
        // this listener fires again, but screenOpen already matches, so nothing is reopened or
        // closed.
        if (state && !screenOpen)
        {
            OpenStore();

            if (!storeClicked)
            {
                storeClicked = true;
                if (storeNotifImage != null)
                    storeNotifImage.SetActive(false);
            }
        }
        else if (!state && screenOpen)
        {
            CloseStore();
        }
    }

    void OpenStore()
    {
        UIWidgetMaker.GetInstance().MakeShopScreen(1);
    }

    void CloseStore()
    {
        if (storeScreen != null)
        {
            storeScreen.GetComponent<ScreenController>().Destroy();
        }
    }

    void onOpenScreen(string screenName, GameObject screen)
    {
        if (screenName != STONE_SCREEN_NAME)
        {
            return;
        }

        UIWidgetMaker.GetInstance().SwitchUICamera(true);

        storeScreen = screen;
        screenOpen = true;
        image.enabled = !screenOpen;

        // The toggle is set only when it differs, which covers the store being opened or closed by
        // something other than this toggle.
        if (toggle.isOn != screenOpen)
        {
            toggle.isOn = screenOpen;
        }
    }

    void onCloseScreen(string screenName, GameObject screen)
    {
        if (screenName != STONE_SCREEN_NAME)
        {
            return;
        }

        UIWidgetMaker.GetInstance().SwitchUICamera(false);

        storeScreen = null;
        screenOpen = false;
        image.enabled = !screenOpen;

        if (toggle.isOn != screenOpen)
        {
            toggle.isOn = screenOpen;
        }
    }

    public void Lock(bool locked)
    {
        if (locked)
        {
            // Each lock is counted, so several callers can lock on their own: two Lock(true) calls
            // and one Lock(false) leave 1, and the toggle stays disabled until the second unlock.
            lockCounter += 1;
        }
        else
        {
            lockCounter -= 1;
        }

        // Extra unlocks are clamped at zero, so one later Lock(true) still disables the toggle.
        if (lockCounter < 0)
        {
            lockCounter = 0;
        }

        toggle.interactable = lockCounter == 0;
    }
}
