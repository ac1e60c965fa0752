/*
 * Button that hides itself on Awake; when pressed it asks for the opened-packs screen.
 */
using UnityEngine;

public class OpenPacksBtn : MonoBehaviour
{
    private void Awake()
    {
        base.gameObject.SetActive(false);
    }

    public void OpenPacksBtnPressed()
    {
        Singleton<UIWidgetMaker>.GetInstance().MakeOpenedPacksScreen();
    }
}
