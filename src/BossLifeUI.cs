/*
 * Draws a boss health bar inside its nearest canvas. Other code sets life and maxLife, and Update
 * refills the bar when life changes. Show and Hide toggle every child Image, and UpdatePosition
 * places the bar from a viewport point.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossLifeUI : MonoBehaviour {
	
	[SerializeField] private Image barUI;

	[HideInInspector]
    public int life;
    [HideInInspector]
    public int maxLife;
	
	private RectTransform canvasRect;
	
	private float lastMaxLife;
	private float lastLife;

	// Use this for initialization
	void Start () {
	
		// We'll get the nearest canvas above the bossLifeUI GameObject.
		Canvas canvas = null;
		GameObject go = null;
		// Climbs from this object through its parents until one has a Canvas, whose RectTransform
		// sizes the positioning.
		while(canvas == null) {
			if(go == null) {
				go = gameObject;
			} else {
				go = go.transform.parent.gameObject;
			}
			
			canvas = go.GetComponent<Canvas>();
		}
		
		if(canvas != null)
			canvasRect = canvas.GetComponent<RectTransform>();
		
		Hide();
	}
	
	// Update is called once per frame
	void Update () {
		if(maxLife != lastMaxLife) {
			lastMaxLife = maxLife;
		}
		
		if(lastLife != life) {
			lastLife = life;
			// lastLife is a float, so this is not integer division: life 30 and maxLife 120 give a
			// fill of 0.25.
			barUI.fillAmount = lastLife / maxLife;
		}
	}
	
	public void Show() {
		// Runs Update first so the fill matches the current life before the images appear.
		Update();
		
		Image[] imgs = GetComponentsInChildren<Image>();
		foreach(Image img in imgs) {
			img.enabled = true;
		}
	}
	
	public void Hide() {
		Image[] imgs = GetComponentsInChildren<Image>();
		foreach(Image img in imgs) {
			img.enabled = false;
		}
	}
	
	public void UpdatePosition(Vector3 viewportPosition) {
		// Maps viewport 0..1 to anchored coordinates centred on the canvas: x 0.75 on an 800-wide
		// canvas gives 600 - 400 = 200.
		Vector2 pos = new Vector2(
			(viewportPosition.x * canvasRect.sizeDelta.x) - canvasRect.sizeDelta.x * 0.5f,
			(viewportPosition.y * canvasRect.sizeDelta.y) - canvasRect.sizeDelta.y * 0.5f);
		
		GetComponent<RectTransform>().anchoredPosition = pos;
	}
}
