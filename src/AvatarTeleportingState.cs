/*
 * Carries an avatar to a set destination while its sprite is hidden. Start caches the destination
 * and speed and disables the SpriteRenderer found with the child's AvatarAnimatorEvents. For a
 * player-controlled avatar moving forward, it also pauses the DeathTimer singleton and sets
 * invincibility to -1. Stop restores visibility and, for players, applies the post-teleport
 * invincibility and resumes the timer. Update interpolates with a clock, and the recorder gets
 * Teleport calls toward the end position at begin and the start position at end.
 */
using UnityEngine;

public class AvatarTeleportingState : AvatarBaseState
{
    public Vector3 finalPos;
    public float speed;
    public float postTeleportInvencibility;
    SpriteRenderer renderer;

    private Vector3 workingFinalPos;
    private float workingSpeed;

    private float startTime; // Real time measurement when avatar move was begun
    private float currentTime; // Real time measure of the animation
    private float endTime; // Real time measurement when avatar should end the movement
    private Vector3 startPosition;
    private Vector3 endPosition;

    public AvatarTeleportingState(Avatar parentAvatar) : base(parentAvatar)
    {
    }

    public override void Start(bool forward)
    {
        workingFinalPos = finalPos;
        workingSpeed = speed;

        AvatarAnimatorEvents animEvents = avatar.GetComponentInChildren<AvatarAnimatorEvents>();
        // The renderer is disabled in both directions, so the sprite stays hidden for the whole
        // move.
        renderer = animEvents.GetComponent<SpriteRenderer>();
        renderer.enabled = false;

        if (forward)
        {
            startTime = Time.time;
            currentTime = startTime;
            startPosition = avatar.transform.position;
            endPosition = workingFinalPos;
            // The duration is distance divided by speed: 10 units at speed 5 takes 2 s.
            endTime = startTime + Vector3.Distance(startPosition, endPosition) / workingSpeed;

            if(avatar.isPlayerControlled)
            {
                DeathTimer deathTimer = Singleton<DeathTimer>.GetInstance();
                deathTimer.PauseTimer();
                // Invincibility stays at -1 until Stop replaces it with postTeleportInvencibility.
                avatar.SetInvincibility(-1f);
            }

        }
        else
        {
            endTime = Time.time;
            currentTime = endTime;
            startPosition = workingFinalPos;
            endPosition = avatar.transform.position;
            // Running backwards, the clock counts down from endTime, so the interpolation runs
            // from the avatar's current position toward workingFinalPos.
            startTime = endTime - Vector3.Distance(startPosition, endPosition) / workingSpeed;
        }
        base.Start(forward);
    }

    public override void Begin()
    {
        avatar.transform.position = startPosition;
        // A copy of the end position is captured so the replayed Teleport does not read
        // endPosition after a later Start has overwritten it.
        Vector3 finalPosition = new Vector3(endPosition.x, endPosition.y, endPosition.z);
        if (recorder.IsRecordingBegins())
        {
            recorder.RegisterAction(() => { avatar.Teleport(finalPosition, workingSpeed, 0f); }, AvatarRecorder.ActionClass.Begin);
        }
    }

    public override void Update()
    {
        currentTime += Time.deltaTime * (forward ? 1f : -1f);

        // Modify the avatar position based on the animation velocity, since delta time increases much more in forced mode
        float lerp = Mathf.Clamp01((currentTime - startTime) / (endTime - startTime) );
        // The factor is clamped, so clock overshoot in either direction pins the avatar to an
        // endpoint.
        avatar.transform.position = Vector3.Lerp(startPosition, endPosition, lerp );
    }

    public override void End()
    {
        avatar.transform.position = endPosition;

        if (recorder.IsRecordingEnds())
        {
            Vector3 initialPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z);
            // Teleport receives a delay of 0 here, as it does in Begin.
            recorder.RegisterAction(() => { avatar.Teleport(initialPosition, workingSpeed, 0f); }, AvatarRecorder.ActionClass.End);
        }
    }

    public override void Stop()
    {
        if(avatar.isPlayerControlled)
        {
            avatar.SetInvincibility(postTeleportInvencibility);

            DeathTimer deathTimer = Singleton<DeathTimer>.GetInstance();
            deathTimer.ResumeTimer();
        }

        // The renderer is looked up again instead of trusting the cached field, then re-enabled
        // before base.Stop.
        AvatarAnimatorEvents animEvents = avatar.GetComponentInChildren<AvatarAnimatorEvents>();
        renderer = animEvents.GetComponent<SpriteRenderer>();
        renderer.enabled = true;

        base.Stop();
    }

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
        // After any teleport the avatar returns to the idle move state on the Move layer.
        return avatar.moveIdleState;
    }

    public override Avatar.StateLayer GetStateLayer()
    {
        return Avatar.StateLayer.Move;
    }
}
