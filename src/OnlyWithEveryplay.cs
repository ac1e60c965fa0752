/*
 * Hides its own object on enable unless quality is HD and Everyplay recording is supported.
 */
using UnityEngine;

public class OnlyWithEveryplay : MonoBehaviour
{
    private void OnEnable()
    {
        if (!QualitySelector.IsHD() || !Everyplay.IsRecordingSupported())
        {
            base.gameObject.SetActive(false);
        }
    }
}
