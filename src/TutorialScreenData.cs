using UnityEngine;

/// <summary>
/// What TutorialScreen.Open shows for one tutorial state: the dialog, the extra objects, the
/// background mask around a registered UI object and the guide's movement.
/// </summary>
[System.Serializable]
public class TutorialScreenData
{
	/// <summary>
	/// I18N key of the dialog text; empty hides the dialog.
	/// </summary>
	public string description;

	/// <summary>
	/// Names of direct children of the screen's additional objects root to show.
	/// </summary>
	public string[] additionalObjects;

	public TutorialScreen.UiObjects focusUiObject;

	public bool visibleBackground;
	public float alphaBackground;
	public bool blockRaycastsBackground;
	public bool blockRaycasts;

	public bool visibleCanadian;
	public Vector3 canadianIniPos;
	public Vector3 canadianEndPos;
	public AnimationCurve canadianMovCurve;
	public float canadianMovTime;
	public string canadianAnimationState;
}
