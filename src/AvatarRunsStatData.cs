using TaldeDex;
using UnityEngine;

/// <summary>
/// The runs stat: the rounds of the floyd's timer. Its level is not saved with the other stats; it
/// is the number of its product bought, kept in the store's inventory, which also adds those rounds
/// to the timer.
/// </summary>
[CreateAssetMenu(fileName = "AvatarRunsStatData", menuName = "Avatar/AvatarRunsStatData")]
public class AvatarRunsStatData : AvatarStatData
{
    public int GetCurrentLevel()
    {
        return Services.GetInstance().GetStore().CountInventory(sku);
    }
}
