/*
 * When executed, re-initializes every StickerPile in the scene. Repeat calls are ignored until a
 * coroutine clears the working flag.
 */
using UnityEngine;
using System.Collections;

public class HandleStickersAndHide : MonoBehaviour, IExecutable
{
    bool working = false;

    public void Execute()
    {
        if (working)
        {
            return;
        }
        working = true;

        StickerPile[] stickerPiles = FindObjectsOfType<StickerPile>();
        foreach (StickerPile stickerPile in stickerPiles)
        {
            stickerPile.Initialize();
        }
        StartCoroutine(HideAfterSeconds(0f));
    }

    IEnumerator HideAfterSeconds(float seconds)
    {
        // Even a zero-second wait resumes on a later frame, so further calls in the same frame are
        // ignored.
        yield return new WaitForSeconds(seconds);
        Debug.LogWarning("LALALALALALALALALALALALA");
        working = false;
    }
}
