using UnityEngine;

/// <summary>
/// Button panel under the floyd selector. Each frame it follows the selector's current floyd and
/// shows only the buttons for that floyd's state. The wake and unlock flows pause the per-frame
/// update with updateBtnVisibility while their animations play.
/// </summary>
public class FloydBtnsMng : MonoBehaviour
{
	/// <summary>
	/// One button root per FloydSelection.FloydState, in the enum's order (Awake, Sleep, Locked,
	/// Unavailable). Empty entries are allowed.
	/// </summary>
	[SerializeField]
	private GameObject[] stateButtons;

	public FloydSelection currentSelection { get; private set; }

	[HideInInspector]
	public bool updateBtnVisibility = true;

	/// <summary>
	/// Set when this panel is being destroyed, so screens that hid it don't show it again.
	/// </summary>
	[HideInInspector]
	public bool isBeingDestroyed;

	private void Update()
	{
		if (updateBtnVisibility)
		{
			RefreshSelection();
		}
	}

	private void OnDestroy()
	{
		isBeingDestroyed = true;
	}

	public void RefreshSelection()
	{
		currentSelection = Singleton<FloydSelector>.GetInstance().currentSelected;

		for (int i = 0; i < stateButtons.Length; i++)
		{
			if (stateButtons[i] != null)
			{
				bool visible = currentSelection != null && (int)currentSelection.state == i;
				if (stateButtons[i].activeSelf != visible)
				{
					stateButtons[i].SetActive(visible);
				}
			}
		}
	}
}
