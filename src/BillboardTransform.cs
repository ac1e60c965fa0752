using UnityEngine;

[ExecuteInEditMode]
public class BillboardTransform : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// Turns toward the UI camera's position every frame, in edit mode too.
		transform.LookAt (Singleton<UIWidgetMaker>.GetInstance ().UiCamera.transform.position);
	}
}
