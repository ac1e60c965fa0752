/*
 * Moves an avatar continuously along a translation. Start picks a forward or reverse clip, Update
 * slides the avatar every frame, and Begin and End register replay actions with the recorder. Both
 * done checks return the interrupt flag, so the move lasts until that flag is set.
 */
using UnityEngine;

public class AvatarSonicMoveState : AvatarMoveState
{
    private const string MOVE_SFX_EVENT = "floyd_step";

    public AvatarSonicMoveState(Avatar parentAvatar) : base(parentAvatar)
    {
    }

    public override void Start(bool forward)
    {
        LoadConfig();
        animator.SetFloat(AvatarMoveState.speedHash, forward ? 1f : -1f);

        if (forward)
        {
            // The >= favours the horizontal clip on ties, e.g. (1,0,1). Playing on layer 1 from
            // normalized time 0 restarts the clip from its first frame.
            animator.Play(Mathf.Abs(workingTranslation.x) >= Mathf.Abs(workingTranslation.z) ? horizontalMoveHash : verticalMoveHash, 1, 0f);

            if (avatar.isPlayerControlled)
            {
                // The dash effect is shown only for player-controlled avatars moving forward,
                // never on rewind.
                avatar.DashFX(workingTranslation);
            }
        }
        else
        {
            animator.Play(Mathf.Abs(workingTranslation.x) >= Mathf.Abs(workingTranslation.z) ? horizontalMoveReverseHash : verticalMoveReverseHash, 1, 0f);
        }
        base.Start(forward);
    }

    public override void Begin()
    {
        if (forward)
        {
            WwiseEventManager.SendSFXEvent(MOVE_SFX_EVENT, avatar.gameObject, true);
        }

        if (recorder.IsRecordingBegins())
        {
            // Locals freeze speed and translation now, so the replayed ForceMove is unaffected by
            // later changes to the working fields.
            float speed = workingSpeed;
            Vector3 translation = new Vector3(workingTranslation.x, workingTranslation.y, workingTranslation.z);
            recorder.RegisterAction(() => { avatar.ForceMove(translation, speed); }, AvatarRecorder.ActionClass.Begin);
        }

        if (recorder.IsRecordingEnds())
        {
            recorder.RegisterAction(() => { avatar.EndMove(); }, AvatarRecorder.ActionClass.End);
        }
    }

    public override void Update()
    {
        // Normalizing makes the speed independent of the translation's length: (3,0,4) at speed 2
        // moves 2 units per second along (0.6,0,0.8), and backwards on rewind.
        avatar.transform.localPosition += workingTranslation.normalized * workingSpeed * Time.deltaTime * (forward ? 1f : -1f);
    }

    public override void End()
    {
        // This mirrors Begin with the action classes swapped: EndMove is registered as a Begin
        // action and ForceMove as an End action.
        if (recorder.IsRecordingBegins())
        {
            recorder.RegisterAction(() => { avatar.EndMove(); }, AvatarRecorder.ActionClass.Begin);
        }

        if (recorder.IsRecordingEnds())
        {
            float speed = workingSpeed;
            Vector3 translation = new Vector3(workingTranslation.x, workingTranslation.y, workingTranslation.z);
            recorder.RegisterAction(() => { avatar.ForceMove(translation, speed); }, AvatarRecorder.ActionClass.End);
        }
    }

    public override void Stop()
    {
        // Move effects are generated before the base state is stopped.
        avatar.GenerateMoveFX();
        base.Stop();
    }

    public override bool ForwardDone()
    {
        // Forward and backward completion depend only on the interrupt flag, never on distance or
        // time.
        return interrupt;
    }

    public override bool BackwardDone()
    {
        return interrupt;
    }
}
