/*
 * Links an object to the meta sticker it requires and to a prefab to use in its place; the checks
 * delegate to that sticker.
 */
using UnityEngine;

public class NeedsStickers : MonoBehaviour
{
    [SerializeField]
    MetaSticker stickerNeeded;

    [SerializeField]
    GameObject replacementPrefab;
    
    public bool HasAllStickers()
    {
        return stickerNeeded.IsCompleted();
    }

    public GameObject GetReplacementPrefab()
    {
        return replacementPrefab;
    }

    public MetaSticker GetStickerNeeded()
    {
        return stickerNeeded;
    }

    /// <summary>
    /// True only when every id is in the needed sticker, so an empty array gives true; with no
    /// sticker set it gives false.
    /// </summary>
    public bool ContainsStickers(string[] stickersId)
    {
        if (stickerNeeded == null)
        {
            return false;
        }

        for (int i = 0; i < stickersId.Length; ++i)
        {
            if (!stickerNeeded.Contain(stickersId[i]))
            {
                return false;
            }
        }
        return true;
    }
}
