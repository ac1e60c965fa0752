/*
 * Adds explosion range and damage to the base stat data, each interpolated linearly from its
 * minimum to its maximum as the level rises from 0 to levelCap.
 */
using TaldeDex;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageStatData", menuName = "Avatar/DamageStatData")]
public class DamageStatData : AvatarStatData
{

    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float minExplotionRange = 0;
    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float maxExplotionRange = 0;

    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float minExplotionDamage = 0;
    [GameDesignParam("AVATAR STATS", Help = "")]
    [SerializeField] protected float maxExplotionDamage = 0;

    /// <summary>
    /// Mathf.Lerp clamps norm to [0,1], so levels above levelCap return the max. Example: min 1,
    /// max 5, levelCap 4 and lvl 2 give norm 0.5 and a result of 3.
    /// </summary>
    public float CalculateExplotionRange(int lvl)
    {
        float norm = (float)lvl / (float)levelCap;

        float value = Mathf.Lerp(minExplotionRange, maxExplotionRange, norm);

        return value;
    }

    /// <summary>
    /// Uses the same normalization as CalculateExplotionRange, applied to the damage bounds.
    /// </summary>
    public float CalculateExplotionDamage(int lvl)
    {
        float norm = (float)lvl / (float)levelCap;

        float value = Mathf.Lerp(minExplotionDamage, maxExplotionDamage, norm);

        return value;
    }
}
