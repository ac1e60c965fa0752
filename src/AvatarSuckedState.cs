/*
 * Pulls an avatar along a translation after an optional delay, then destroys it. The public
 * translation and delay are copied at Start, so changing them later does not alter a running pull.
 * Update holds the avatar at its start during the delay and then interpolates to the end. Stop
 * plays the portal-enter sound and removes the object.
 */
using UnityEngine;

public class AvatarSuckedState : AvatarBaseState
{
    private const string PORTAL_ENTER_SFX_EVENT = "endball_enter";

    public Vector3 translation;
    public float delay;
    private Vector3 workingTranslation;
    private float workingDelay;

    private float startTime; // Real time measurement when avatar move was begun
    private float currentTime; // Real time measure of the animation
    private float endTime; // Real time measurement when avatar should end the movement
    private Vector3 startPosition;
    private Vector3 endPosition;

    public AvatarSuckedState(Avatar parentAvatar) : base(parentAvatar)
    {
    }

    public override void Start(bool forward)
    {
        workingTranslation = translation;
        workingDelay = delay;

        if (forward)
        {
            startTime = Time.time;
            currentTime = startTime;
            // The window covers the delay plus the travel time. A magnitude of 3 at sucked speed 6
            // with a delay of 1 gives 0.5 + 1 = 1.5 s.
            endTime = startTime + workingTranslation.magnitude / avatar.GetSuckedSpeed() + workingDelay;
            startPosition = avatar.transform.position;
            endPosition = startPosition + workingTranslation;
        }
        else
        {
            endTime = Time.time;
            currentTime = endTime;
            // Running backwards, the clock starts at endTime and the start position is derived by
            // subtracting the translation from where the avatar stands.
            startTime = endTime - workingTranslation.magnitude / avatar.GetSuckedSpeed() - workingDelay;
            endPosition = avatar.transform.position;
            startPosition = endPosition - workingTranslation;
        }
        base.Start(forward);
    }

    public override void Begin()
    {
        avatar.transform.position = startPosition;

        if (recorder.IsRecordingBegins())
        {
            // The replay gets the target position and only whether a delay was positive, not its
            // length.
            recorder.RegisterAction(() => { avatar.BeSucked(startPosition + workingTranslation, workingDelay > 0f); }, AvatarRecorder.ActionClass.Begin);
        }
    }

    public override void Update()
    {
        // The clock counts down while rewinding, so the same formula below walks the avatar back.
        currentTime += Time.deltaTime * (forward ? 1f : -1f);

        // Modify the avatar position based on the animation velocity, since delta time increases much more in forced mode
        float lerp = Mathf.Clamp01((currentTime - workingDelay - startTime) / (endTime - startTime - workingDelay));
        // During the first workingDelay seconds the ratio is negative and clamps to 0, keeping the
        // avatar at start. Using the example above, startTime + 1.25 gives 0.25 / 0.5 = 0.5, the
        // midpoint.
        avatar.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
    }

    public override void End()
    {
        avatar.transform.position = endPosition;

        if (recorder.IsRecordingEnds())
        {
            recorder.RegisterAction(() => { avatar.BeSucked(startPosition + workingTranslation, workingDelay > 0f); }, AvatarRecorder.ActionClass.End);
        }
    }

    public override void Stop()
    {
        WwiseEventManager.SendSFXEvent(PORTAL_ENTER_SFX_EVENT, avatar.gameObject, true);

        // The avatar's GameObject is destroyed before base.Stop runs.
        Object.Destroy(avatar.gameObject);
        base.Stop();
    }

    /// <summary>
    /// Nothing is needed here because Update already reads the forward flag.
    /// </summary>
    public override void Rewind()
    {
    }

    public override bool ForwardDone()
    {
        return currentTime >= endTime;
    }

    public override bool BackwardDone()
    {
        return currentTime <= startTime;
    }

    public override AvatarBaseState GetNextState()
    {
        return avatar.moveIdleState;
    }

    public override Avatar.StateLayer GetStateLayer()
    {
        return Avatar.StateLayer.Move;
    }
}
