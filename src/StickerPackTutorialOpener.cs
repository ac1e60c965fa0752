/*
 * Tutorial version of pack opening. A drag that passes a screen-relative distance on either axis
 * opens the pack once: it fires the tutorial trigger, turns off raycasts and the gyro effects, and
 * plays the open animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TaldeDex;

public class StickerPackTutorialOpener : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    static int packOpenedHash = Animator.StringToHash("PackOpened");
    static int packOpenHash = Animator.StringToHash("open");

    private float dragDistance;
    private Vector2 startDragPos;
    bool readyToOpenPacks = true;


    [SerializeField]
    private Transform target;
    // Use this for initialization
    void Start()
    {
        // The threshold is a percentage of screen width. On a 1080-pixel-wide screen, a percent of
        // 10 gives 10.8 × 10 = 108 pixels.
        dragDistance = (Screen.width * 0.01f) * StickerEyeCandyOpenerScreen.dragDistanceScreenPercent;
        Gyroscope gyro = Singleton<Gyroscope>.GetInstance();
        Accelerometer accel = Singleton<Accelerometer>.GetInstance();

        GetComponent<StickerPackGyroRotation>().SetTarget(target);
        GetComponent<StickerPackShaderShifter>().SetGyroSystem(gyro, accel);
    }


    public void OpenCurrentPack()
    {
        if (!readyToOpenPacks)
            return;

        // Clearing this flag first makes every later drag event return early, so the tutorial
        // trigger fires once.
        readyToOpenPacks = false;
        Singleton<TutorialManager>.GetInstance().SetTrigger(packOpenedHash);
        GetComponent<Text>().raycastTarget = false;
        GetComponent<Animator>().enabled = true;
        GetComponent<StickerPackGyroRotation>().enabled = false;
        GetComponent<StickerPackShaderShifter>().enabled = false;
        GetComponent<Animator>().SetTrigger(packOpenHash);
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        startDragPos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Either axis passing the threshold is enough, so diagonal drags open sooner than movement
        // along one axis alone.
        if (Mathf.Abs(startDragPos.x - eventData.position.x) > dragDistance
        || Mathf.Abs(startDragPos.y - eventData.position.y) > dragDistance)
        {
            OpenCurrentPack();
        }
    }

}
