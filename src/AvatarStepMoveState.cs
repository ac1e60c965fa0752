/*
 * Moves an avatar by exactly one translation inside a fixed time window. Start fixes start and end
 * times and positions, Update interpolates with a private clock, and End snaps to a final
 * position. When running backwards, the window is built so the current position is the end and the
 * clock counts down from endTime. ForceMove is recorded at begin, and at end only if the step
 * really reached its end position.
 */
using UnityEngine;

public class AvatarStepMoveState : AvatarMoveState
{
    private const string MOVE_SFX_EVENT = "floyd_step";

    private float startTime; // Real time measurement when avatar move was begun
    private float currentTime; // Real time measure of the animation
    private float endTime; // Real time measurement when avatar should end the movement
    private Vector3 startPosition;
    private Vector3 endPosition;
    private AvatarStepMover stepMover;

    public AvatarStepMoveState(Avatar parentAvatar) : base(parentAvatar)
    {
        stepMover = parentAvatar.GetComponent<AvatarStepMover>();
    }

    public override void Start(bool forward)
    {
        LoadConfig();
        animator.SetFloat(AvatarMoveState.speedHash, forward ? 1f : -1f);

        if (forward)
        {
            animator.Play(Mathf.Abs(workingTranslation.x) >= Mathf.Abs(workingTranslation.z) ? horizontalMoveHash : verticalMoveHash, 1, 0f);
            // The floor at the step's destination in world space is pre-activated before the
            // avatar arrives; in this branch the factor is always 1.
            stepMover.PreActivateFloor(avatar.transform.position + workingTranslation * (forward ? 1f : -1f));

            startTime = Time.time;
            currentTime = startTime;
            // The duration is length divided by speed: (2,0,0) at speed 4 gives 0.5 s. Zero or
            // negative speed gives an empty window, so ForwardDone is true at once.
            endTime = startTime + (workingSpeed > 0f ? workingTranslation.magnitude / workingSpeed : 0f);
            startPosition = avatar.transform.localPosition;
            endPosition = avatar.transform.localPosition + workingTranslation;

            if (avatar.isPlayerControlled)
            {
                avatar.DashFX(endPosition - startPosition);
            }
        }
        else
        {
            // The direction is opposite because of rewind
            animator.Play(Mathf.Abs(workingTranslation.x) >= Mathf.Abs(workingTranslation.z) ? horizontalMoveReverseHash : verticalMoveReverseHash, 1, 0f);
            // Here the factor is -1, so the floor pre-activated is the one the rewind will return
            // to.
            stepMover.PreActivateFloor(avatar.transform.position + workingTranslation * (forward ? 1f : -1f));

            endTime = Time.time;
            currentTime = endTime;
            // The clock starts at endTime and runs down to startTime, covering the same span as a
            // forward step.
            startTime = endTime - (workingSpeed > 0f ? workingTranslation.magnitude / workingSpeed : 0f);
            endPosition = avatar.transform.localPosition;
            startPosition = avatar.transform.localPosition - workingTranslation;
        }
        base.Start(forward);
    }

    public Vector3 GetPositionForced()
    {
        // Picks the endpoint nearer in clock time, with ties going to start. With start 0, end 0.5
        // and current 0.3, 0.3 > 0.2 returns endPosition.
        return ((currentTime - startTime) > (endTime - currentTime)) ? endPosition : startPosition;
    }

    public override void Begin()
    {
        if (forward)
        {
            WwiseEventManager.SendSFXEvent(MOVE_SFX_EVENT, avatar.gameObject, true);
        }

        // Retrieve the real start and end position because for player generated movements that difference might get lost in FixedUpdate
        avatar.transform.localPosition = startPosition;

        if (recorder.IsRecordingBegins())
        {
            float speed = workingSpeed;
            Vector3 translation = new Vector3(workingTranslation.x, workingTranslation.y, workingTranslation.z);
            recorder.RegisterAction(() => { avatar.ForceMove(translation, speed); }, AvatarRecorder.ActionClass.Begin);
        }
    }

    public override void Update()
    {
        // The clock follows the direction flag. Unity's Lerp clamps its factor to 0–1, so a clock
        // that overshoots still leaves the avatar exactly on an endpoint.
        currentTime += forward ? Time.deltaTime : -Time.deltaTime;

        // Modify the avatar position based on the animation velocity, since delta time increases much more in forced mode
        avatar.transform.localPosition = Vector3.Lerp(startPosition, endPosition, (currentTime - startTime) / (endTime - startTime));
    }

    /// <summary>
    /// Player-controlled avatars snap to the nearer endpoint, so an interrupted step ends at start
    /// or end, never in between; other avatars always land on endPosition.
    /// </summary>
    public override void End()
    {
        // Make sure the amount of movement is correct
        avatar.transform.localPosition = avatar.isPlayerControlled ? GetPositionForced() : endPosition;

        // The end is recorded only when the avatar actually finished on endPosition, so a step
        // that fell back to its start is not replayed as a completed move.
        if (recorder.IsRecordingEnds() && avatar.transform.localPosition == endPosition)
        {
            float speed = workingSpeed;
            Vector3 translation = new Vector3(workingTranslation.x, workingTranslation.y, workingTranslation.z);
            recorder.RegisterAction(() => { avatar.ForceMove(translation, speed); }, AvatarRecorder.ActionClass.End);
        }
    }

    public override void Stop()
    {
        avatar.GenerateMoveFX();
        base.Stop();
    }

    public override bool ForwardDone()
    {
        return currentTime >= endTime;
    }

    public override bool BackwardDone()
    {
        return currentTime <= startTime;
    }

    public override void Rewind()
    {
        // Rewind only flips the animator speed; the clock's direction comes from the forward flag
        // in Update.
        animator.SetFloat(AvatarMoveState.speedHash, -1f);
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
