using TaldeDex;
using UnityEngine;

/// <summary>
/// One upgradable stat of one floyd: its value and the XP it gives grow from min to max as the
/// level goes from 0 to levelCap. sku is the store product that buys the next level.
/// </summary>
[CreateAssetMenu(fileName = "AvatarStatData", menuName = "Avatar/AvatarStatData")]
public class AvatarStatData : ScriptableObject
{
    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float minValue = 0;
    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float maxValue = 0;

    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected int levelCap = 10;

    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected int minXp = 0;
    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected int maxXp = 0;

    [SerializeField] protected string sku = string.Empty;

    public float CalculateValue(int lvl)
    {
        // Mathf.Lerp clamps, so levels above levelCap give maxValue.
        return Mathf.Lerp(minValue, maxValue, (float)lvl / (float)levelCap);
    }

    public int CalculateXp(int lvl)
    {
        return Mathf.RoundToInt(Mathf.Lerp(minXp, maxXp, (float)lvl / (float)levelCap));
    }

    public int GetMaxLvl()
    {
        return levelCap;
    }

    public string GetSku()
    {
        return sku;
    }
}
