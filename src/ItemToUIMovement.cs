using UnityEngine;

/// <summary>
/// Pickup that flies from its spawn point to a tagged UI element in unscaled time, curving sideways
/// and scaling on the way. On arrival it resumes the death timer, bumps the time label and notifies
/// its IFinisher components.
/// </summary>
public class ItemToUIMovement : MonoBehaviour, IPoolable
{
    #region Constant

    //Name of the Wwise sfx event raised when a liquid collects
    const string LIQUID_SFX_EVENT = "item_time_sum";

    //Name of the Wwise RTPC that indicates how much time is left
    const string TIME_LEFT_RTPC = "time_left";

    #endregion

    #region Inspector

    /// <summary>
    /// A GameObject with this tag and a RectTransform must exist when Awake runs.
    /// </summary>
    [SerializeField] private string targetTag = null;

    [SerializeField] private float scaleBase;
    [SerializeField] private Vector3 endScale;

    [SerializeField] private Vector3 rotateTo;
    [SerializeField] private bool applyRotation = true;

    [SerializeField] private float yCurveSteepness;
    [SerializeField] private float duration;
    [SerializeField] private bool maintainWorldPos = false;

    #endregion

    #region Attributes

    //Animator
    private static int bumpHash = Animator.StringToHash("Bump");
    private Animator animator;

    //Variables related to the movement
    private RectTransform targetPos;
    private RectTransform transformUI;
    private Vector3 startSize;
    private Vector2 startPos;
    private Vector2 bendPos;
    private Vector3 startRotation;
    private float startTime;

    //We cache the original duration so we can randomize the final one
    //at each spawn.
    private float originalDuration;

    //Used for restoring the original state of this gameobject so that when
    //we pool it we don't observe any visual artifacts
    private Quaternion originalUILocalRotation;
    private Vector3 originalUIAnchoredPosition;

    //This are scripts that need to get notified when the objects arrives 
    //to destination
    private IFinisher[] finishers;

    #endregion

    #region Drop lifecycle

    private void Awake()
    {
        //Find the components needed for the effect
        DeathTimer timer = Singleton<DeathTimer>.GetInstance();
        if (timer != null)
        {
            animator = Singleton<DeathTimer>.GetInstance().GetTimeLabel().GetComponent<Animator>();
        }

        transformUI = GetComponent<RectTransform>();
        finishers = GetComponents<IFinisher>();

        //The effect will vary a bit between drops
        yCurveSteepness = (Screen.height * 0.01f * yCurveSteepness);
        yCurveSteepness = Random.Range(yCurveSteepness - 5.0f, yCurveSteepness + 5.0f);

        //Find the UI target for the movement
        targetPos = GameObject.FindGameObjectWithTag(targetTag).GetComponent<RectTransform>();

        //Check that we have everything in place
        if (targetPos == null)
        {
            Destroy(gameObject);
        }

        //Calculate the starting scale based on the camera size
        float size = 1.0f;
        if (Singleton<CameraManager>.GetInstance() != null)
        {
            // A smaller orthographic size gives a larger start scale: scaleBase 2 and size 5 give
            // 0.4.
            size = this.scaleBase / Singleton<CameraManager>.GetInstance().GetMainCamera().orthographicSize;
        }
        else if (Singleton<AlbumCamera>.GetInstance() != null)
        {
            size = this.scaleBase / Singleton<AlbumCamera>.GetInstance().orthographicSize;
        }

        startSize = new Vector3(size, size, size);
        // Kept so each spawn jitters from the inspector value and not from the previous roll.
        originalDuration = duration;
    }

    public void PoolAwake(bool firstTime)
    {
        //The drop spawns in world position space so we need to move it  to UI space
        if (Singleton<UIWidgetMaker>.GetInstance() != null)
        {
            transform.position = Singleton<UIWidgetMaker>.GetInstance().WorldToUiPosition(transform.position);
        }

        // Placed beside the target so both anchoredPositions share one space, which Update
        // compares.
        transform.SetParent(targetPos.parent, maintainWorldPos);

        float size = 1.0f;
        if (Singleton<CameraManager>.GetInstance() != null && Singleton<CameraManager>.GetInstance().GetMainCamera() != null)
        {
            size = this.scaleBase / Singleton<CameraManager>.GetInstance().GetMainCamera().orthographicSize;
        }
        else if (Singleton<AlbumCamera>.GetInstance() != null)
        {
            size = this.scaleBase / Singleton<AlbumCamera>.GetInstance().orthographicSize;
        }

        startSize = new Vector3(size, size, size);

        transformUI.localScale = startSize;

        //Make recalculations on start
        startTime = Time.unscaledTime;
        // ±10%: a duration of 1.0 s becomes 0.9..1.1 s.
        duration = Random.Range(originalDuration * 0.9f, originalDuration * 1.1f);
    }

    public void PoolStart(bool firstTime)
    {
        //Save the starting state of the movement
        startRotation = transformUI.localRotation.eulerAngles;
        // Read here, after PoolAwake has moved the object into UI space.
        startPos = transformUI.anchoredPosition;
        // The int overload excludes the max, so x is 60..99. y stays 0.
        bendPos = new Vector2(Random.Range(60, 100), 0.0f);
        bendPos = new Vector2(bendPos.x, 0.0f);

        //Pause the HUD timer
        if (Singleton<DeathTimer>.GetInstance() != null)
        {
            // The timer stays paused during the flight and resumes on arrival.
            Singleton<DeathTimer>.GetInstance().PauseTimer();
        }
    }

    public void PoolOnDestroy(bool realDestroy)
    {
    
    }

    #endregion

    #region Movement

    void Update()
    {
        //Still Flying
        if (Vector2.Distance(transformUI.anchoredPosition, targetPos.anchoredPosition) > 20.0f)
        {
            MoveToPosition();
        }
        //Arrived at the target
        else
        {
            //Recover timer state
            if (Singleton<DeathTimer>.GetInstance() != null)
            {
                Singleton<DeathTimer>.GetInstance().ResumeTimer();
                animator.Play(bumpHash);

                //Update RTPC for liquids
                AkSoundEngine.SetRTPCValue(TIME_LEFT_RTPC, Mathf.Clamp(Singleton<DeathTimer>.GetInstance().GetTimeLeft(), 0, 60));
                if (targetTag == "DeathTimerUI")
                {
                    WwiseEventManager.SendSFXEvent(LIQUID_SFX_EVENT, this.gameObject, false);
                }
            }

            //Notify the finishers
            foreach (IFinisher finisher in finishers) { finisher.Finish(gameObject); }
        }
    }

    private void MoveToPosition()
    {
        // percent can pass 1 before the distance test succeeds; Lerp clamps the position to the
        // target.
        float percent = (Time.unscaledTime - startTime) / duration;
        Vector2 currentPos = Vector2.Lerp(startPos, targetPos.anchoredPosition, percent);

        //Add a sine to the vertical movement in order to make it curve
        currentPos.y += bendPos.y * Mathf.Sin(Mathf.Clamp01(percent) * Mathf.PI);

        // Sideways offset rises along a sine to full at 0.25, then falls linearly to 0 at 1. At
        // 0.25 both give 1 (0.75 * 1/0.75), so the path has no jump.
        if (percent < 0.25f)
        {
            currentPos.x += bendPos.x * Mathf.Sin(Mathf.Clamp01(percent) * 2.0f * Mathf.PI);
        }
        else if (percent < 1.0f)
        {
            currentPos.x += bendPos.x * (1.0f - percent) * (1.0f/0.75f);
        }

        transformUI.localScale = Vector3.Lerp(startSize, endScale, percent);

        Quaternion q = new Quaternion();
        if(applyRotation)
        {
            q.eulerAngles = Vector3.Lerp(startRotation, rotateTo, percent);
        }
        transformUI.localRotation = q;
        transformUI.anchoredPosition = currentPos;
    }
    #endregion
}
