/*
 * Lays a trail of coins across its floor the first time the player enters the area. A coroutine
 * spawns one coin per interval and places a burger at the end. The trail starts in the player's
 * column on row 1 and climbs to the middle row. It then runs toward the centre column and climbs
 * again to the second-to-last row.
 */
using System.Collections;
using UnityEngine;

public class AreaCoinPath : MonoBehaviour, IAreaActivable
{
    [SerializeField] private float intercoinTime;
    [SerializeField] private GameObject coin;
    [SerializeField] private GameObject burger;

    private Floor floor;

    // Use this for initialization
    private void Start()
    {
        floor = GetComponentInChildren<Floor>();
    }

    public void OnActivation(GameObject activator, bool firstTime)
    {
    }

    public void OnDeactivation(GameObject activator, bool firstTime)
    {
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        if (!firstTime)
        {
            return;
        }
        // The player's offset from the area is converted to a floor column, which becomes the
        // trail's starting column.
        int xCoordAvatar = (int)floor.GetTileCoord(activator.transform.position - transform.position).x;
        StartCoroutine(BuildCoinPath(xCoordAvatar));
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {
    }

    private IEnumerator BuildCoinPath(int startColumn)
    {
        int x = startColumn;
        int y = 1;

        int xCoins = floor.width / 2;
        int yCoins = floor.height - 2;

        // Example: width 6, height 8 and start column 5 give xSign 1. The trail climbs rows 1 to
        // 4, steps x from 5 to 2, then climbs to row 7, where the burger lands. A start exactly on
        // the centre column still gives 1.
        int xSign = (int)Mathf.Sign(startColumn - floor.width / 2);

        while (xCoins > 0 || yCoins > 0)
        {
            Spawn(coin, x, y);

            if (y >= floor.height / 2f && xCoins > 0)
            {
                x -= xSign;
                xCoins--;
            }
            else
            {
                y++;
                yCoins--;
            }
            yield return new WaitForSeconds(intercoinTime);
        }
        Spawn(burger, x, y);
    }

    private void Spawn(GameObject prefab, int x, int y)
    {
        Pool.Instantiate(
            prefab,
            floor.GetTilePosition(x, y) + floor.transform.position,
            Quaternion.identity);

    }
}
