/*
 * Drives a boss that follows the summed paths of the components on baseMovementsObject while a
 * MobAdvancedMover plays move, punch, move, punch, move, rocket. Awake finds the punch and rocket
 * animation clips by name, and those stages last exactly as long as the clips. Their
 * timeMultiplier of 0 stops the body moving for the whole attack. Movement stages roll both ball
 * animators, while attack stages stop them and trigger the hand or head animator. Only a forward
 * rocket stage spawns a rocket and smoke, after upRocketSpawnDelay; backward stages only replay
 * animations.
 */
using UnityEngine;

public class RobotBossMovement : MonoBehaviour, IMobAdvancedMovement
{
    private const string LEFT_PUNCH_NAME = "RobotLeftHandPunch";
    private const string ROCKET_NAME = "RobotHeadRocket";
    private const string PUNCH_SFX = "Punch";
    private const string ROCKET_SFX = "Rocket";
    static int stopHash = Animator.StringToHash("Stop");
    static int rollHash = Animator.StringToHash("Roll");
    static int punchHash = Animator.StringToHash("Punch");
    static int rocketHash = Animator.StringToHash("Rocket");

    [SerializeField] GameObject baseMovementsObject;
    [SerializeField] float upRocketSpawnDelay;
    [SerializeField] GameObject upSpawnPoint;
    [SerializeField] GameObject upRocketPrefab;
    [SerializeField] GameObject launchSmoke;
        
    [SerializeField] Animator lowerBallAnimator;
    [SerializeField] Animator upperBallAnimator;
    [SerializeField] Animator leftHandAnimator;
    [SerializeField] Animator rightHandAnimator;
    [SerializeField] Animator headAnimator;
    [SerializeField] MobAdvancedMover.Stage movementStage;

    IMobMovement[] movements;
    /// <summary>
    /// Lengths in seconds of the punch and rocket clips. Each stays 0 if no clip has the expected
    /// name, which gives zero-length stages.
    /// </summary>
    float punchTime;
    float rocketTime;


    void Awake()
    {
        if (baseMovementsObject == null)
        {
            TaldeDex.Log.e("RobotBossMovement requires a baseMovementObject");
            Destroy(this);
            return;
        }
        movements = baseMovementsObject.GetComponents<IMobMovement>();

        // Clips are read only from the left hand's controller, and the same punchTime is used for
        // both hands.
        foreach (AnimationClip clip in leftHandAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == LEFT_PUNCH_NAME)
            {
                punchTime = clip.length;
            }
        }

        foreach (AnimationClip clip in headAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == ROCKET_NAME)
            {
                rocketTime = clip.length;
            }
        }
    }

    public MobAdvancedMover.Stage[] GetStages()
    {
        // Set on the serialized field, so every copy in the returned array carries these actions.
        movementStage.PlayForward = () => { MoveBalls(); };
        movementStage.PlayBackward = () => { MoveBalls(); };
        MobAdvancedMover.Stage rightLeftHand = new MobAdvancedMover.Stage
        {
            duration = punchTime,
            timeMultiplier = 0f,
            PlayForward = () => { Punch(true, true); },
            PlayBackward = () => { Punch(true, false); },
        };
        // Stage is a struct, so this copy keeps the duration and multiplier. Its actions are
        // replaced without touching the first punch stage.
        MobAdvancedMover.Stage leftRightHand = rightLeftHand;
        leftRightHand.PlayForward = () => { Punch(false, true); };
        leftRightHand.PlayBackward = () => { Punch(false, false); };

        MobAdvancedMover.Stage rocketLaunch = new MobAdvancedMover.Stage
        {
            duration = rocketTime,
            timeMultiplier = 0f,
            PlayForward = () => {LaunchRocket(true); },
            PlayBackward = () => {LaunchRocket(false); },
        };

        return new MobAdvancedMover.Stage[]
            {movementStage, rightLeftHand, movementStage, leftRightHand, movementStage, rocketLaunch};
    }

    void MoveBalls()
    {
        // Stop is reset alongside setting Roll, so a stop still pending from an attack stage does
        // not halt the balls again.
        lowerBallAnimator.ResetTrigger(stopHash);
        lowerBallAnimator.SetTrigger(rollHash);
        upperBallAnimator.ResetTrigger(stopHash);
        upperBallAnimator.SetTrigger(rollHash);
    }

    void Punch(bool left, bool forward)
    {
        lowerBallAnimator.SetTrigger(stopHash);
        lowerBallAnimator.ResetTrigger(rollHash);
        upperBallAnimator.SetTrigger(stopHash);
        upperBallAnimator.ResetTrigger(rollHash);

        // left set to true selects the left hand, which the first punch stage uses.
        Animator hand = left ? leftHandAnimator : rightHandAnimator;
        hand.SetTrigger(punchHash);
    }

    void LaunchRocket(bool forward)
    {
        lowerBallAnimator.SetTrigger(stopHash);
        lowerBallAnimator.ResetTrigger(rollHash);
        upperBallAnimator.SetTrigger(stopHash);
        upperBallAnimator.ResetTrigger(rollHash);

        headAnimator.SetTrigger(rocketHash);
        if (forward)
        {
            // The rocket and smoke spawn after upRocketSpawnDelay seconds rather than at the start
            // of the animation. They appear at the spawn point's position with no rotation.
            DelayedAction da = gameObject.AddComponent<DelayedAction>();
            da.Execute(() =>
            {
                Pool.Instantiate(upRocketPrefab, upSpawnPoint.transform.position, Quaternion.identity);
                Pool.Instantiate(launchSmoke, upSpawnPoint.transform.position, Quaternion.identity);
            }
            , upRocketSpawnDelay);
        }
    }

    public Vector3 Path(float time)
    {
        Vector3 movement = Vector3.zero;
        foreach (IMobMovement movement2 in movements)
        {
            movement += movement2.Path(time);
        }
        return movement;
    }

    public bool IsKilledHere(Vector3 position)
    {
        bool killed = false;
        foreach (IMobMovement movement2 in movements)
        {
            // The position counts as a kill spot if any base movement reports it as one.
            killed |= movement2.IsKilledHere(position);
        }
        return killed;
    }
}
