/*
 * Drives a UI fill image from the public time and maxTime values and places the bar at a viewport
 * point. Start finds the enclosing Canvas and hides the bar, Show and Hide switch every child
 * Image on or off, and Update refreshes the fill only when time changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : Singleton<PowerBar> {

	[HideInInspector]
	public float time;

	[HideInInspector]
	public float maxTime;

	[SerializeField]
	private Image barUI;

	private RectTransform canvasRect;
	private float lastMaxTime;
	private float lastTime;

	void Start () {
		Canvas parent = null;
		GameObject p = null;
		while (parent == null) {
			if (p == null)
				p = gameObject;
			else
				p = p.transform.parent.gameObject;
			parent = p.GetComponent<Canvas> ();
		}
		
		if (parent != null)
			canvasRect = parent.GetComponent<RectTransform> ();
		Hide ();
	}

	void Update () {
		if (maxTime != lastMaxTime) {
			lastMaxTime = maxTime;
		}

		if (lastTime != time) {
			lastTime = time;
			// Fill is time over maxTime, so time 3 with maxTime 6 gives 0.5.
			barUI.fillAmount = lastTime / maxTime;
		}
	}

	public void Show () {
		// Runs Update first so that a changed time reaches the fill before the images become
		// visible.
		Update ();
		Image[] components = GetComponentsInChildren<Image> ();
		foreach (Image component in components) {
			component.enabled = true;
		}
	}

	public void Hide () {
		Image[] components = GetComponentsInChildren<Image> ();
		foreach (Image component in components) {
			component.enabled = false;
		}
	}

	public void UpdatePosition (Vector3 viewportPosition) {
		// Maps viewport 0..1 to coordinates centred on the canvas: x 0.5 on an 800-wide canvas
		// gives 400 - 400 = 0.
		var x = (viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f);
		var y = (viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f);
		var temp = new Vector2 (x, y);
		GetComponent<RectTransform> ().anchoredPosition = temp;
	}
}
