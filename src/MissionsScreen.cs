/*
 * Builds the missions screen. On Start it spawns one MissionScreenItem per slot in missionsPos for
 * the active missions and makes this screen's ScreenController.Destroy the back-key action;
 * OnDestroy restores the previous action. Cards call Claim or Skip here. The matching coroutine
 * gets the replacement mission from MissionManager, spawns it hidden in the same slot, waits for
 * the old card's exit animation, then destroys the old card and reveals the new one. missionItems
 * is indexed the same way as missionsPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;

public class MissionsScreen : MonoBehaviour
{
    const string UI_MISSION_NEW = "ui_mission_new";
    [SerializeField] private MissionScreenItem missionScreenItemPrefab;

    [SerializeField] private Transform[] missionsPos;

    /// <summary>
    /// Read by index 0, 1 and 2 for easy, medium and hard claim effects.
    /// </summary>
    [SerializeField] private Transform[] rewardAnimOriPos;

    /// <summary>
    /// Gem counts passed to MakeCurrencyItemsFromUI for the claim effect; the reward itself is
    /// collected through MissionManager.
    /// </summary>
    [SerializeField] private int easyGemReward;
    [SerializeField] private int mediumGemReward;
    [SerializeField] private int hardGemReward;

    [SerializeField] private float fxZOffset = -1;

    public Services services { get; private set; }
    /// <summary>
    /// Set in Start; cards read listings and start purchases through it.
    /// </summary>
    public IStore store { get; private set; }

    private MissionScreenItem[] missionItems;

    Action previousAction;

    private void Start()
    {
        services = Services.GetInstance();
        store = services.GetStore();

        Mission[] missions = MissionManager.GetInstance().GetActiveMissions();

        // Sized by the number of slots. Missions beyond the slot count are not shown, and slots
        // without a mission stay null.
        missionItems = new MissionScreenItem[missionsPos.Length];

        for (int i = 0; i < missionItems.Length; i++)
        {
            if (i < missions.Length && missions[i] != null)
            {
                missionItems[i] = GenerateNewMissionScreenItem(missions[i], missionsPos[i], false);
            }
        }

        EventDispatcher.ShowingMissionsBlister();

        // Saved before being replaced so OnDestroy can restore it.
        previousAction = TaldeDex.Services.GetInstance().GetBackKeyAction();

        if (GetComponent<ScreenController>() != null)
        {
            Action destroy = GetComponent<ScreenController>().Destroy;
            TaldeDex.Services.GetInstance().SetBackKeyAction(destroy);
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.ClosedMissionsBlister();

        if (missionItems != null)
        {
            for (int i = 0; i < missionsPos.Length; i++)
            {
                if (missionItems[i] != null)
                {
                    Pool.Destroy(missionItems[i].gameObject);
                    missionItems[i] = null;
                }
            }
        }

        TaldeDex.Services.GetInstance().SetBackKeyAction(previousAction);
    }

    public void Claim(MissionScreenItem missionScreenItem)
    {
        StartCoroutine(InternalClaim(missionScreenItem));
    }

    private IEnumerator InternalClaim(MissionScreenItem missionScreenItem)
    {
        int index = FindMissionItemIndex(missionScreenItem);

        Mission mission = missionScreenItem.GetMission();
        // Returns the mission that takes over this slot; if it is null,
        // GenerateNewMissionScreenItem returns null and the slot stays empty.
        Mission newMission = MissionManager.GetInstance().ColletReward(mission);
        switch (missionScreenItem.GetMission().Difficulty)
        {
            case MissionDifficulty.Easy:
                Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(easyGemReward, rewardAnimOriPos[0].position,
                UiCurrencyItemsController.CurrencyType.Gems, fxZOffset);
                break;
            case MissionDifficulty.Medium:
                Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(mediumGemReward, rewardAnimOriPos[1].position,
                UiCurrencyItemsController.CurrencyType.Gems, fxZOffset);
                break;
            case MissionDifficulty.Hard:
                Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(hardGemReward, rewardAnimOriPos[2].position,
                UiCurrencyItemsController.CurrencyType.Gems, fxZOffset);
                break;
            default:
                break;
        }

        // The replacement plays its intro but stays hidden until the old card's exit animation
        // finishes.
        missionItems[index] = GenerateNewMissionScreenItem(newMission, missionsPos[index], true);

        if (missionItems[index] != null)
            missionItems[index].gameObject.SetActive(false);

        while (!missionScreenItem.AnimationCompleted())
        {
            yield return null;
        }

        WwiseEventManager.SendSFXEvent(UI_MISSION_NEW, this.gameObject, false);

        Pool.Destroy(missionScreenItem.gameObject);

        if (missionItems[index] != null)
            missionItems[index].gameObject.SetActive(true);
    }

    public void Skip(MissionScreenItem missionScreenItem)
    {
        StartCoroutine(InternalSkip(missionScreenItem));
    }

    private IEnumerator InternalSkip(MissionScreenItem missionScreenItem)
    {
        // Blocks input for the whole skip transition; it is unlocked once the old card's animation
        // has completed.
        UIWidgetMaker.GetInstance().LockScreen(true, UIWidgetMaker.Order.Last);

        int index = FindMissionItemIndex(missionScreenItem);

        Mission mission = missionScreenItem.GetMission();
        Mission newMission = MissionManager.GetInstance().SkipMission(mission);

        missionItems[index] = GenerateNewMissionScreenItem(newMission, missionsPos[index], true);

        if (missionItems[index] != null)
            missionItems[index].gameObject.SetActive(false);

        while (!missionScreenItem.AnimationCompleted())
        {
            yield return null;
        }

        UIWidgetMaker.GetInstance().LockScreen(false, UIWidgetMaker.Order.Last);

        WwiseEventManager.SendSFXEvent(UI_MISSION_NEW, this.gameObject, false);

        Pool.Destroy(missionScreenItem.gameObject);

        if (missionItems[index] != null)
            missionItems[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns null for a null mission or slot. Otherwise it parents a new card under the slot and
    /// resets its local transform so it sits exactly on the slot.
    /// </summary>
    private MissionScreenItem GenerateNewMissionScreenItem(Mission newMission, Transform parent, bool introAnim)
    {
        if (newMission == null || parent == null)
        {
            return null;
        }

        MissionScreenItem newItem = Instantiate(missionScreenItemPrefab);

        newItem.transform.SetParent(parent);
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localRotation = Quaternion.identity;

        newItem.Initialize(newMission, this, introAnim);

        return newItem;
    }

    /// <summary>
    /// Matches by reference and returns -1 when the card is not in missionItems.
    /// </summary>
    private int FindMissionItemIndex(MissionScreenItem missionScreenItem)
    {
        int index = -1;

        for (int i = 0; i < missionItems.Length; i++)
        {
            if (missionItems[i] == missionScreenItem)
            {
                index = i;
                break;
            }
        }

        return index;
    }
}
