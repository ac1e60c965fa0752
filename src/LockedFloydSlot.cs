/*
 * Shows either the locked or the unlocked version of a slot. The choice depends on whether the
 * avatar spawner reports at least slotsRequired unlocked slots, and it is refreshed on enable,
 * after each generated level and when slots are unlocked.
 */
using UnityEngine;

public class LockedFloydSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject lockedRoot;

    [SerializeField]
    private GameObject unlockedRoot;

    public int slotsRequired = 2;

    private void OnEnable()
    {
        RefreshSlot();

        EventDispatcher.onLevelGenerated += OnLevelGenerated;
        EventDispatcher.onUnlockFloydSlot += OnUnlockedFloydSlots;
    }

    private void OnDisable()
    {
        EventDispatcher.onLevelGenerated -= OnLevelGenerated;
        EventDispatcher.onUnlockFloydSlot -= OnUnlockedFloydSlots;
    }

    private void OnUnlockedFloydSlots(int amount)
    {
        RefreshSlot();
    }

    private void OnLevelGenerated(int i)
    {
        RefreshSlot();
    }

    private void RefreshSlot()
    {
        int unlockedSlots = AvatarSpawner.GetInstance().GetUnlockedAvatarSlots();
        // With slotsRequired at 2 and one unlocked slot the slot stays locked; two or more unlock
        // it.
        bool locked = unlockedSlots < slotsRequired;

        lockedRoot.SetActive(locked);
        unlockedRoot.SetActive(!locked);
    }
}
