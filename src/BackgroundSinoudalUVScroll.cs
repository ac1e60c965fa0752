/*
 * Animates a RectTransform's size on unscaled time: width swings around its starting value by a
 * cosine of amplitude xMax, while height grows at ySpeed and wraps back.
 */
using UnityEngine;

public class BackgroundSinoudalUVScroll : MonoBehaviour {

	RectTransform rectTransform;
	Vector2 originalSizeDelta;
	[SerializeField]
	float xMax = 500;
	[SerializeField]
	float xSpeedMult = 3;
	[SerializeField]
	float ySpeed = 1000;
	[SerializeField]
	float max = 1000;

	void Start () {
		rectTransform = GetComponent<RectTransform>();
		originalSizeDelta = rectTransform.sizeDelta;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 t = rectTransform.sizeDelta;
		t.y += ySpeed * Time.unscaledDeltaTime;
		t.x = originalSizeDelta.x + Mathf.Cos(Time.unscaledTime * xSpeedMult) * xMax;
		// For example, with a start height of 200 and max 1000, the height drops by 1000 once it
		// passes 1200.
		if(t.y > max + originalSizeDelta.y)
		{
			t.y -= max;
		}
		rectTransform.sizeDelta = t;
	}
}
