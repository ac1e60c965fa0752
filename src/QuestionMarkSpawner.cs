/*
 * Places the question-mark mobs from a sibling RandomSpawner around the input-controlled avatar,
 * and forces extra waves when the avatar stops moving forward. Game events turn spawning on and
 * off through OnEnableSpawner and OnDisableSpawner, which set the spawning flag that Update
 * checks. ForceDisable skips Update entirely. OnSpawn, registered as the RandomSpawner's callback,
 * moves each new mob beside the avatar, records it in spawnedObjects and places an effect from the
 * sibling Spawner. DestroySpawned later kills everything recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TaldeDex;

public class QuestionMarkSpawner : MonoBehaviour
{
    private RandomSpawner spawnerLogic;
    private Transform playerTransform;
    private bool spawning;

    private bool forceDisable;
    public bool ForceDisable { set { forceDisable = value; } get { return forceDisable; } }
    
    /// <summary>
    /// Holds every mob passed to OnSpawn until DestroySpawned kills them and empties the list, so
    /// entries can become null or inactive in between.
    /// </summary>
    private List<GameObject> spawnedObjects = new List<GameObject>();

    [SerializeField]
    private float zOffset = -12;
    [SerializeField]
    private float xAmplitude = 28;
    [SerializeField]
    private float floydIgnoreWidth = 12;

    [GameDesignParam("GAME", Help = "Time to be inactive and enable the spawner again.")]
    private static float inactiveTime = 4f;
    [GameDesignParam("GAME", Help = "Default spawn time.")]
    private static float qMarkMediaTime = 200f;

    [GameDesignParam("GAME", Help = "Time to be inactive and enable a wave again.")]
    private static float inactiveWaveCooldown = 16f;

    /// <summary>
    /// Counts the seconds since the avatar last reached a higher z. The cooldown timer below only
    /// grows while it is under inactiveWaveCooldown, and both timers restart after each forced
    /// wave.
    /// </summary>
    private float inactiveTimer = 0;
    private float inactiveWaveCooldownTimer = 0;
    Vector3 lastAvPos = Vector3.zero;

    [SerializeField]
    private int inactiveWaveCount = 10;
    [SerializeField]
    private float inactivewaveDuration = 3;

    /// <summary>
    /// Runs once before the first instance or static member is used, so the static GameDesignParam
    /// fields are passed to RemoteGameDesign.ProcessStaticParams before Awake reads qMarkMediaTime.
    /// </summary>
    static QuestionMarkSpawner()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(QuestionMarkSpawner));
    }
    
    private void Awake()
    {
        fxSpawner = GetComponent<Spawner>();
        spawnerLogic = GetComponent<RandomSpawner>();
        spawnerLogic.SetMediaTime(qMarkMediaTime);
    }

    private void Start()
    {
        // Each subscription here is paired with a removal in OnDestroy. onGameOverToMainMenu
        // carries two handlers, so mobs are killed and spawning stops together.
        spawnerLogic.SetSpawnCallback(OnSpawn);
        EventDispatcher.onEndBallKilled += DestroySpawned;
        EventDispatcher.onNewControlledAvatar += OnAvatarReady;
        EventDispatcher.onStartRewind += OnDisableSpawner;
        EventDispatcher.onRestart += OnDisableSpawner;
        EventDispatcher.onPlayerEnteredBossArea += OnEnterBossArea;
        EventDispatcher.onEndBallSwitchUp += OnEnableSpawner;
        EventDispatcher.onEndBallSwitchDown += OnDisableSpawner;
        EventDispatcher.onGameOverToMainMenu += DestroySpawned;
        EventDispatcher.onGameOverToMainMenu += OnDisableSpawner;
    }

    private void Update()
    {
        if (forceDisable)
            return;

        //Inactive time for the wave release
        if (spawning && inactiveWaveCooldownTimer < inactiveWaveCooldown)
        {
            inactiveWaveCooldownTimer += Time.deltaTime;
        }

        if (playerTransform != null && spawning)
        {
            CheckYPlayerPosition();
            inactiveTimer += Time.deltaTime;
        }

        // With the defaults, a wave needs the avatar to stay without forward z progress for 4
        // seconds and more than 16 seconds since the previous wave.
        if (inactiveTimer >= inactiveTime && inactiveWaveCooldownTimer > inactiveWaveCooldown && spawning)
        {
            inactiveTimer = 0;
            inactiveWaveCooldownTimer = 0;
            StartCoroutine(ForceSpawnWave());
        }
    }

    /// <summary>
    /// Spawns inactiveWaveCount mobs one at a time, waiting inactivewaveDuration /
    /// inactiveWaveCount seconds after each. The defaults give 10 mobs 0.3 seconds apart, and a
    /// count of zero or less spawns nothing.
    /// </summary>
    private IEnumerator ForceSpawnWave()
    {
        if (inactiveWaveCount > 0)
        {
            for (int i = 0; i < inactiveWaveCount; i++)
            {
                spawnerLogic.SpawnMob();
                yield return new WaitForSeconds(inactivewaveDuration / inactiveWaveCount);
            }
        }
    }

    //Basically, an inactive timer resets when the player advances a step.
    private void CheckYPlayerPosition()
    {
        if (playerTransform == null)
            return;

        // Moving sideways or backwards leaves the timer running. lastAvPos is overwritten on every
        // call, so each check compares only with the previous frame.
        if (playerTransform.position.z > lastAvPos.z)
        {
            inactiveTimer = 0;
        }

        lastAvPos = playerTransform.position;
    }

    private void OnDestroy()
    {
        EventDispatcher.onEndBallKilled -= DestroySpawned;
        EventDispatcher.onNewControlledAvatar -= OnAvatarReady;
        EventDispatcher.onStartRewind -= OnDisableSpawner;
        EventDispatcher.onRestart -= OnDisableSpawner;
        EventDispatcher.onPlayerEnteredBossArea -= OnEnterBossArea;
        EventDispatcher.onEndBallSwitchUp -= OnEnableSpawner;
        EventDispatcher.onEndBallSwitchDown -= OnDisableSpawner;
        EventDispatcher.onGameOverToMainMenu -= DestroySpawned;
        EventDispatcher.onGameOverToMainMenu -= OnDisableSpawner;
    }

    private void OnDrawGizmosSelected()
    {
        Vector3 pos = playerTransform != null ? playerTransform.position + new Vector3(0, 0, zOffset) : transform.position;
        Gizmos.color = Color.blue;
        Vector3 size = new Vector3(xAmplitude, 0.3f, 1);
        Vector3 cube1 = new Vector3(0, 0, pos.z);
        Gizmos.DrawCube(cube1, size);

        Vector3 cube2 = new Vector3(pos.x, 0, pos.z);
        Vector3 size2 = new Vector3(floydIgnoreWidth, size.y, size.z);

        Gizmos.color = Color.red;
        Gizmos.DrawCube(cube2, size2);
    }
    
    /// <summary>
    /// The band is xAmplitude wide and centred on x = 0. The gap of floydIgnoreWidth around the
    /// avatar's x is clamped into the band, x is drawn from a range shortened by the clamped gap,
    /// and draws past the gap's left edge shift right by its width. Defaults with the avatar at x =
    /// 0: the gap is -6..6, the draw is -14..2, and 0 becomes 12. With the avatar at x = 12, the
    /// gap clamps to 6..14, so x stays in -14..6.
    /// </summary>
    private Vector3 GetRndSpawnPoint(Vector3 floydPos)
    {
        float minX = -xAmplitude / 2;
        float maxX = xAmplitude / 2;

        float xFloydMin = Mathf.Clamp(floydPos.x - floydIgnoreWidth / 2, minX, maxX);
        float xFloydMax = Mathf.Clamp(floydPos.x + floydIgnoreWidth / 2, minX, maxX);

        float floydIgnoreWidthClamp = xFloydMax - xFloydMin;

        float rnd = Random.Range(minX, maxX - floydIgnoreWidthClamp);

        if (rnd > xFloydMin)
        {
            rnd += floydIgnoreWidthClamp;
        }

        return new Vector3(rnd, floydPos.y, floydPos.z + zOffset);
    }

    public void EnterFinalArea()
    {
        OnDisableSpawner();
    }

    public void ExitFinalArea()
    {
        OnEnableSpawner();
    }

    private void OnEnterBossArea(Area area)
    {
        OnDisableSpawner();
    }

    private void OnEnableSpawner()
    {
        Avatar avatar = Avatar.GetInputControlledAvatar();

        //Al principio el avatar no esta inicializado
        if (avatar == null || avatar.Equals(null))
            return;

        spawnerLogic.EnableSpawner();
        spawnerLogic.Clear();
        playerTransform = avatar.transform;
        spawning = true;
    }

    private void OnAvatarReady(Avatar avatar)
    {
        OnEnableSpawner();
    }

    private void OnDisableSpawner()
    {
        spawnerLogic.DisableSpawner();
        spawning = false;
    }

    private void DestroySpawned()
    {
        // Only objects that still exist and are active are killed, through every IKillable
        // component with Kill(false). The list is emptied afterwards either way.
        foreach (GameObject spawnedObject in spawnedObjects)
        {
            if (spawnedObject == null || !spawnedObject.activeSelf)
            {
                continue;
            }
            var killables = spawnedObject.GetComponents<IKillable>();
            foreach (var killable in killables)
            {
                killable.Kill(false);
            }
        }
        spawnedObjects.Clear();
    }

    //Callback used to save a reference to all the objects created via this spawner
    private void OnSpawn(GameObject mob)
    {
        playerTransform = Avatar.GetInputControlledAvatar().transform;

        // The mob is moved from wherever the RandomSpawner put it to the random point. The
        // Contains check keeps a mob passed in twice from being listed twice.
        Vector3 spawnPos = GetRndSpawnPoint(playerTransform ? playerTransform.position : Vector3.zero);
        mob.transform.position = spawnPos;

        if (!spawnedObjects.Contains(mob))
        {
            spawnedObjects.Add(mob);
        }

        GameObject spawnFX = fxSpawner.SpawnMob();
        spawnFX.transform.position = spawnPos;
    }

    private Spawner fxSpawner;
}
