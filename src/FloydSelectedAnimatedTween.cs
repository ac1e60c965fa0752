/*
 * Moves a UI element from where it was toward the canvas point over a given world position seen by
 * the main camera. SetParametters records the start, computes the end and zeroes the three public
 * progress values. LateUpdate then blends x, y and scale by them. Clear stops the blending and
 * resets color and transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloydSelectedAnimatedTween : MonoBehaviour {
    public float horizontalMove;
    public float verticalMove;
    public float scale;
    
    private Vector3 initialPosition;
    private Vector3 finalPosition;
    private Vector3 initialScale = Vector3.one;
    private Vector3 finalScale;
    
    private Camera mainCamera;
    
    private bool initialized = false;

    /// <summary>
    /// mainCamera is only set here, so SetParametters needs Start to have run.
    /// </summary>
    private void Start(){
        mainCamera = Singleton<CameraManager>.GetInstance().GetMainCamera();
    }
    private void LateUpdate() {
        if (!this.initialized) {
            return;
        }
        Vector3 position = transform.position;
        position.x = initialPosition.x + (this.finalPosition.x - this.initialPosition.x) * horizontalMove;
        // Separate x and y factors let the path curve when they advance at different rates.
        position.y = this.initialPosition.y + (this.finalPosition.y - this.initialPosition.y) * verticalMove;
        this.transform.position = position;
        this.transform.localScale = this.initialScale + (this.finalScale - this.initialScale) * this.scale;
    }

    public void SetParametters(Vector3 finalWorldPositionInGame, float finalLocalScale) {
        this.initialized = true;
        this.initialPosition = transform.position;

        RectTransform rect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Viewport 0..1 becomes canvas units centred on the canvas: x 0.75 on an 800-wide canvas
        // gives 600 - 400 = 200.
        Vector3 position = mainCamera.WorldToViewportPoint(finalWorldPositionInGame);
        Vector3 position2 = new Vector3((position.x * rect.sizeDelta.x) - (rect.sizeDelta.x * 0.5f),
                                        (position.y * rect.sizeDelta.y) - (rect.sizeDelta.y * 0.5f),
                                        transform.position.z);
        // Both axes use the canvas x scale to turn canvas units into world units.
        this.finalPosition = rect.transform.position + position2 * rect.transform.localScale.x;
        this.initialScale = this.transform.localScale;
        this.finalScale = Vector3.one * finalLocalScale;
        this.horizontalMove = 0f;
        this.verticalMove = 0f;
        this.scale = 0f;
    }

    public void Clear() {
        this.initialized = false;
        this.GetComponent<Image>().color = Color.white;
        this.transform.localPosition = Vector3.zero;
        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localScale = Vector3.one;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(this.initialPosition, 5);
        Gizmos.DrawSphere(this.finalPosition, 5);
        Gizmos.DrawLine(finalPosition, initialPosition);
    }
}
