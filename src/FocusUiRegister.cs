/*
 * Registers this object's RectTransform with the TutorialScreen singleton under uiObjectKey while
 * enabled, and unregisters it on disable; both steps are skipped when no TutorialScreen exists.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class FocusUiRegister : MonoBehaviour
{

    [SerializeField]
    TutorialScreen.UiObjects uiObjectKey;
    RectTransform _rt;

    /// <summary>
    /// Looks up the RectTransform once and caches it.
    /// </summary>
    RectTransform rt {
        get {
            if (_rt == null) {
                _rt = GetComponent<RectTransform>();
            }
            return _rt;
        }
    }

    void OnEnable()
    {
        TutorialScreen tut = Singleton<TutorialScreen>.GetInstance();
        if (tut != null)
        {
            tut.RegisterUiObject(uiObjectKey, rt);
        }
    }

    void OnDisable()
    {
        TutorialScreen tut = Singleton<TutorialScreen>.GetInstance();
        if (tut != null)
        {
            tut.UnregisterUiObject(uiObjectKey, rt);
        }
    }
}
