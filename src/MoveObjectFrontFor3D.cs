/*
 * On Start, moves this UI element to UIWidgetMaker's UI_Z_POS depth, keeping its x and y anchored
 * position, and gives it UIWidgetMaker's uniform UI_SCALE.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class MoveObjectFrontFor3D : MonoBehaviour
{

    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();

        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y,
                                                UIWidgetMaker.GetInstance().UI_Z_POS);
        rect.localScale = new Vector3(UIWidgetMaker.GetInstance().UI_SCALE,
                                        UIWidgetMaker.GetInstance().UI_SCALE,
                                        UIWidgetMaker.GetInstance().UI_SCALE);
    }
}
