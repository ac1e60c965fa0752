/*
 * Flies a pooled sticker light from its world position across the UI canvas to the
 * AlbumStickerCollector, spinning as it goes, then bumps the collector and returns to the pool.
 * PoolAwake places it and starts the clock, PoolStart records the start pose, and Update moves it
 * each frame until it arrives.
 */
using UnityEngine;

public class UIStickerLightMovement : MonoBehaviour, IPoolable {

	[SerializeField]
	private float duration;

	private RectTransform targetPos;
	private RectTransform transformUI;

	[HideInInspector]
	public Vector2 startPos;
	[HideInInspector]
	public Vector2 bendPos;

	private Vector3 startRotation;
	private Vector3 rotateTo;

	private float startTime;

	private Quaternion originalUILocalRotation;

	private Vector3 originalUIAnchoredPosition;

	/// <summary>
	/// CollectBegin runs on each start from the pool, and CollectEnd on each arrival in Update.
	/// </summary>
	void Awake(){
		transformUI = GetComponent<RectTransform>();
		transformUI.localScale = Vector3.one;
		targetPos = Singleton<AlbumStickerCollector>.GetInstance().GetComponent<RectTransform>();
	}

	public void PoolAwake(bool firstTime) {
		Singleton<AlbumStickerCollector>.GetInstance().CollectBegin();

		var parentCanvas = Singleton<UIWidgetMaker>.GetInstance().GetComponent<RectTransform>();
		Vector3 viewportVec = Camera.main.WorldToViewportPoint (transform.position);
		// Maps viewport coordinates to canvas units centred on the middle: viewport (0.75, 0.5) on
		// an 800×600 canvas gives (200, 0).
		Vector2 vec2 = new Vector2 (viewportVec.x * parentCanvas.sizeDelta.x - parentCanvas.sizeDelta.x * 0.5f, viewportVec.y * parentCanvas.sizeDelta.y - parentCanvas.sizeDelta.y * 0.5f);
		transformUI.anchoredPosition = vec2;

		transform.SetParent(parentCanvas, false);
		transformUI.localScale = Vector3.one;

		startTime = Time.time;

		// Randomizes from the current field value, so each reuse draws within 10% of the previous
		// draw.
		duration = UnityEngine.Random.Range(duration * 0.9f, duration * 1.1f);
	}

	public void PoolStart(bool firstTime) {
		
		startRotation = transformUI.localRotation.eulerAngles;
		startPos = transformUI.anchoredPosition;
		bendPos = new Vector2(UnityEngine.Random.Range(60, 100), 0);
		// Two full turns about z.
		rotateTo = new Vector3(0, 0, 360 * 2);

		bendPos = new Vector2(bendPos.x, 0);

	}
	
	public void PoolOnDestroy(bool realDestroy) {

	}
	
	void Update() {
		if (Vector2.Distance(transformUI.anchoredPosition, targetPos.anchoredPosition) > 20f) {
			MoveToPosition();
			return;
		}
		
		Singleton<AlbumStickerCollector>.GetInstance().Bump();
		Pool.Destroy(gameObject);
		Singleton<AlbumStickerCollector>.GetInstance().CollectEnd();
	}
	
	void MoveToPosition() {
		// Vector2.Lerp and Vector3.Lerp clamp t to 1, so after duration the light sits on the
		// target and the next Update counts it as arrived.
		float t = (Time.time - this.startTime) / duration;

		var anchoredR = Vector2.Lerp (startPos, targetPos.anchoredPosition, t);

		Quaternion q = new Quaternion ();
		q.eulerAngles = Vector3.Lerp (startRotation, rotateTo, t);

		transformUI.localRotation = q;
		transformUI.anchoredPosition = anchoredR;
	}
}
