using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaldeDex;

/// <summary>
/// Component to handle the group completed screen.
/// </summary>
public class GroupCompletedScreenLogic : MonoBehaviour {

    [Space]
    [SerializeField]
    private GameObject stickersRoot;

    /// <summary>
    /// This class contains information about a particular type of sticker group.
    /// The types different types of group has rarity, rank, type, or special type
    /// like boss.
    /// </summary>
    [System.Serializable]
	public class GroupData {
		/// <summary>
		/// Load picks the entry whose group equals the loaded group under ==.
		/// </summary>
		public StickerGroup group;
		public GameObject stickerPrefab;
		public GameObject screenPrefab;
	}

    /// <summary>
    /// This is a list of out GroupData, linked in the inspector window.
    /// </summary>
    public GroupData[] groupsData;

    [SerializeField]
	private GameObject mainScreenReference;

    [SerializeField]
    private Transform xpItemsReference;

    // data.
    private NewGroupScreenInit newGroupScreenInit;
	private StickerGroup stickerGroup;
    private bool loaded = false;
    private bool isFirstTime;
    private System.Action previousAction;

    // UI Data
    private const string UI_BLISTER = "ui_blister";
    private const string UI_BLISTER_FLOYD = "ui_blister_floyd";
    private const string UI_BLISTER_BOSS = "ui_blister_boss";

    // Use this for initialization
    void Start ()
    {
        // The current back-key action is stored here and restored in OnDestroy, so closing this
        // screen returns back-key handling to whatever was set before.
        previousAction = Services.GetInstance().GetBackKeyAction();
        Services.GetInstance().SetBackKeyAction(CloseClicked);
    }

    /// <summary>
    /// This will load the screen based on the group parameter.
    /// </summary>
    /// <param name="group">group stickers arranged by class rarity</param>
    /// <param name="firstTime"> first time screen that contains nice stickers !</param>
	public void Load( StickerGroup group, bool firstTime )
    {
		stickerGroup = group;
        isFirstTime = firstTime;
		// Only the first matching entry is used. With no match, nothing is built and loaded stays
		// false, but the sounds below still play.
		for( int index = 0; index < groupsData.Length; index++ ) {
			if( groupsData[index].group == group ) { // function can be simplified, but bosses have special rules.
				GameObject screenPrefab = Instantiate(groupsData[index].screenPrefab);
				screenPrefab.transform.SetParent(mainScreenReference.transform);
				// SetParent keeps world placement by default, so local position and scale are
				// reset to sit at the parent's origin.
				screenPrefab.transform.localPosition = Vector3.zero;
				screenPrefab.transform.localScale = Vector3.one;
				newGroupScreenInit = screenPrefab.GetComponent<NewGroupScreenInit>();
				newGroupScreenInit.Load( group, firstTime ); // this could be a component with an use_data function.

				// boss screen have an sticker associated so there's a prefab for it
				if( groupsData[index].stickerPrefab != null ) {
					GameObject stickerPrefab = Instantiate(groupsData[index].stickerPrefab);
					stickerPrefab.transform.SetParent(stickersRoot.transform);
					stickerPrefab.transform.localScale = Vector3.one;
					stickerPrefab.transform.localPosition = Vector3.zero;
					stickerPrefab.transform.localRotation = Quaternion.identity;
				}
                loaded = true;
                break;
			}
		}

        WwiseEventManager.SendSFXEvent(UI_BLISTER, gameObject);
        
        // Reads stickers[0], so the group needs at least one sticker. FLOYD is checked before
        // isBoss, so a FLOYD group never gets the boss sound. Both sounds play after UI_BLISTER.
        if (group.stickers[0].GetStickerType() == Sticker.Type.FLOYD)
        {
            WwiseEventManager.SendSFXEvent(UI_BLISTER_FLOYD, gameObject);
        }
        else if (group.isBoss)
        {
            WwiseEventManager.SendSFXEvent(UI_BLISTER_BOSS, gameObject);
        }
    }

    /// <summary>
    /// Returns if there was a button pressed in the screen.
    /// </summary>
    public bool GetButtonPressedInScreen()
    {
        // A screen that never loaded counts as pressed.
        if (!loaded)
        {
            return true;
        }

        if( newGroupScreenInit != null ) {
			return newGroupScreenInit.GetButtonPressed();
		}
        return false;
    }

    /// <summary>
    ///  Delivery actions.
    /// </summary>
    public System.Collections.IEnumerator Claim()
	{
        float dur = Singleton<UIWidgetMaker>.GetInstance().MakeXpItemsFromUI(
            stickerGroup.GetGainXP(),
            xpItemsReference.position,
            UiXpItemsController.XpRewardType.Default, false);
        // Waits, in real time, the duration returned for the XP items before the screen is
        // destroyed.
        yield return new WaitForSecondsRealtime(dur);

        GetComponent<ScreenController>().Destroy();
	}

    public void CloseClicked()
    {
        // On a first-time screen the back key does nothing, so only the button can close it.
        if (!isFirstTime)
        {
            GetComponent<ScreenController>().Destroy();
        }
    }

    private void OnDestroy()
    {
        TaldeDex.Services.GetInstance().SetBackKeyAction(previousAction);
    }
}
