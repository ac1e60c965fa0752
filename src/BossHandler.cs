/*
 * Runs a boss fight inside its area: a pre-battle animation, then the boss spawn, camera, spikes,
 * an invisible bullet wall and the life bar. It tears these down when the boss dies or a rewind
 * runs back past the start. Start gathers scene references, builds the wall and disables the
 * component. The first activation plays the pre-battle animation and enables Update, which calls
 * EndActivation once the animator leaves that state. During the intro, time is stopped and player
 * input and non-player recorders are paused; EndActivation resumes them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BossHandler : MonoBehaviour, IAreaActivable, IPoolable
{

    private const string BULLET_WALL_NAME = "";
    private const string BOSS_MUSIC_EVENT = "music_boss";
    private const string BOSS_MUSIC_SELECT = "music_boss_select";
    private const string TYPE_GROUP = "entity_type";

    /// <summary>
    /// Update compares the current state's short name hash to this to detect when the intro ends.
    /// </summary>
    private static int preBattlerAnimationHash = Animator.StringToHash("PreBattlerAnimation");

    [SerializeField] private Followable[] animationFollowables;

    /// <summary>
    /// Ceiling applied in SpawnBoss after bossAdditionalLife is added to each Alive part.
    /// </summary>
    [SerializeField, TaldeDex.GameDesignParam("MOBS", BOSS_MUSIC_SELECT, Help = "Max health points a boss can have in the game.")] private int hpCap = 1000;



    [SerializeField] private string stickerSeedId;
    [SerializeField] private Sticker[] stickersToChooseFrom;
    [SerializeField] private string bossName;

    /// <summary>
    /// Areas whose Spikes are raised by RaiseBackSpikes and RaiseFrontSpikes respectively and
    /// lowered in Deactivate.
    /// </summary>
    [HideInInspector] public Area preBridge;
    [HideInInspector] public Area postBridge;

    [HideInInspector] public float bossAdditionalLife;

    [HideInInspector] public Area bossArea;

    private Spawner spawner;
    private Animator animator;
    private WidescreenBorders animationBorders;
    private CameraManager cameraManager;
    private TimeScaleHandler timeHandler;
    private Followable[] followables;
    private BossLifeUI bossLifeUI;
    private List<AvatarRecorder> recorders;
    private PlayerInput playerInput;
    private GameObject bulletWall;
    private GameObject boss;
    /// <summary>
    /// True when the first activator was the player; it gates the widescreen borders and camera
    /// moves, which non-player activations skip.
    /// </summary>
    private bool activatedByPlayer;
    /// <summary>
    /// Seconds since activation, counted up in Update and back down during a rewind.
    /// </summary>
    private float playTime;
    private float animationLength;
    private bool animationPlaying;
    private bool forward;
    private bool animationEnded;

    /// <summary>
    /// The Obstacles layer index is looked up once and shared by every instance.
    /// </summary>
    private static bool layerInitialized = false;
    private static int obstaclesLayer;

    void OnDrawGizmos()
    {
        // Snaps the object to a 4-unit grid whenever gizmos are drawn, for example x 5.3 becomes 4
        // and 6.1 becomes 8. The cube marks a 4 by 5 by 4 footprint.
        transform.position = new Vector3(
            Mathf.Round(transform.position.x / 4) * 4,
            Mathf.Round(transform.position.y / 4) * 4,
            Mathf.Round(transform.position.z / 4) * 4);

        Gizmos.color = Color.blue - Color.black * 0.1f;
        Gizmos.DrawCube(transform.position + Vector3.up * 2.5f, new Vector3(4, 5, 4));
    }

    void Awake()
    {
        EventDispatcher.onStartReplay += Replay;
        EventDispatcher.onStartRewind += Rewind;
        EventDispatcher.onWakeableSleeps += CheckBoss;
        if (!layerInitialized)
        {
            obstaclesLayer = LayerMask.NameToLayer("Obstacles");
            layerInitialized = true;
        }
    }
    
    void Start() 
    {
        spawner = GetComponent<Spawner>(); 
        animator = GetComponent<Animator>();
        animationBorders = FindObjectOfType<WidescreenBorders>(); 
        cameraManager = Singleton<CameraManager>.GetInstance();
        timeHandler = Singleton<TimeScaleHandler>.GetInstance();
        bossLifeUI = FindObjectOfType<BossLifeUI>();
        followables = GetComponentsInChildren<Followable>();
        // The boss mob's sound switch state sets this object's entity-type switch.
        var s = GetComponent<Spawner>().mobPrefab.GetComponent<Mob>().soundSwitchState;
        AkSoundEngine.SetSwitch(TYPE_GROUP,s,gameObject);
        SetupWall();
        // Disabled so that Update stays idle until an activation enables it.
        enabled = false;
    }

    void OnDestroy(){
        EventDispatcher.onStartReplay -= Replay;
        EventDispatcher.onStartRewind -= Rewind;
        EventDispatcher.onWakeableSleeps -= CheckBoss;
    }

    public void PoolStart(bool firstTime)
    {
        // Replay resets the fight state and creates the recorder list, so each pooled reuse starts
        // from the intro again.
        Replay();
        StickerSlot.SetupRandomStickers(
            GetComponentsInChildren<StickerSlot>(),
            stickersToChooseFrom,
            stickerSeedId);
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        bulletWall.GetComponent<Collider>().enabled = true;
    }

    public void PoolAwake(bool firstTime)
    {
    }

    private void SetupWall()
    {
        // Requires bossArea to be set before Start. The wall is a kinematic, gravity-free body
        // with a box as wide as the area's floor, 20 high and one tile deep, centred 10 up and one
        // tile back. It starts disabled, is enabled by RaiseBackSpikes and PoolOnDestroy, and is
        // disabled by Deactivate.
        bulletWall = new GameObject(BULLET_WALL_NAME);
        bulletWall.layer = obstaclesLayer;
        var rb = bulletWall.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        var f = bossArea.GetComponentInChildren<Floor>();
        var col = bulletWall.AddComponent<BoxCollider>();
        col.center = Vector3.up * 10 + Vector3.back * f.tileSize.y;
        col.size = new Vector3(f.width * f.tileSize.x, 20, f.tileSize.y);
        col.enabled = false;
        var reflector = bulletWall.AddComponent<BulletReflector>();
        reflector.reflectBullets = false;
        bulletWall.transform.SetParent(transform.parent);
        bulletWall.transform.localPosition = Vector3.zero;
    }

    private void CheckBoss(IWakeable wakeable)
    {
        // Only the mob spawned by this handler counts; other sleeping wakeables are ignored.
        var mob = wakeable as Mob;
        if (mob != null && mob.gameObject == boss)
        {
            Deactivate(true);
        }

    }

    private void Update()
    {
        // Runs only while the component is enabled. During a rewind playTime counts down, and
        // reaching zero undoes the activation.
        playTime += Time.deltaTime * (forward ? 1 : -1);
        if (!forward && playTime <= 0)
        {
            Deactivate(false);
        }

        // Entering the pre-battle state sets the flag, and the first frame in any other state
        // afterwards ends the intro once.
        if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == preBattlerAnimationHash)
        {
            animationPlaying = true;
        }
        else if (animationPlaying)
        {
            animationPlaying = false;
            EndActivation();
        }
    }

    private void Activate(bool playerActivation)
    {
        activatedByPlayer = playerActivation;

        List<StickerSlot> remainingDoor = new List<StickerSlot>();
        
        foreach(StickerSlot doorTest in GetComponentsInChildren<StickerSlot>())
        {
            if (doorTest.status == StickerSlot.Status.Available)
            {
                remainingDoor.Add(doorTest);
            }
        }
        
        ContinueActivate();
    }

    private void ContinueActivate()
    {
        enabled = true;
        if (activatedByPlayer)
        {
            animationBorders.ActivateWarningWidescreen();
        }
        animator.Play(preBattlerAnimationHash);
    }

    private void Deactivate(bool bossKilled)
    {
        // A rewind ending the fight lowers the back spikes and shows the sprites again. A kill
        // reports the boss death and hands the camera back to the avatars. Both paths hide the
        // life bar, disable the wall and lower the front spikes.
        enabled = false;
        if (!bossKilled)
        {
            MoveSpikes(preBridge, false);
            RenderSprites(true);
        }
        else
        {
            EventDispatcher.BossDie(boss);
            OnPlayerDeactivation(null, true);
        }
        bossLifeUI.Hide();
        bulletWall.GetComponent<Collider>().enabled = false;
        MoveSpikes(postBridge, false);
    }

    private void EndActivation()
    {
        var mobName = string.Empty;
        Spawner spawner = GetComponent<Spawner>();
        if (spawner)
        {
            Mob mob = spawner.mobPrefab.GetComponent<Mob>();
            if (mob)
            {
                mobName = mob.soundSwitchState;
            }
        }
        // The boss music state is the spawner mob's sound switch state, or empty when there is no
        // spawner or mob.
        AkSoundEngine.SetState(BOSS_MUSIC_SELECT, mobName);
        WwiseEventManager.SendMusicEvent(BOSS_MUSIC_EVENT);
        if (timeHandler.IsTimeStopped())
        {
            timeHandler.StartTime();
        }

        if (playerInput != null)
        {
            playerInput.enabled = true;
        }

        // Recorders gathered in OnActivation during the intro are resumed here.
        foreach (AvatarRecorder r in recorders)
        {
            r.enabled = true;
        }

        // Once this flag is set, later activations no longer pause recorders or the player.
        animationEnded = true;

        BossCamera();
        SpawnBoss();
        ShowLifeBar();

        if (activatedByPlayer)
        {
            animationBorders.DeactivateWidescreen();
        }

        RenderSprites(false);
        SetActiveFollowables(false);
    }

    public void OnActivation(GameObject activator, bool firstTime)
    {
        AvatarRecorder recorder = activator.GetComponent<AvatarRecorder>();
        Avatar avatar = activator.GetComponent<Avatar>();
        bool isPlayer = (avatar != null) && avatar.isPlayerControlled;
        // Non-player avatars with a recorder that enter during the intro are paused until
        // EndActivation.
        if (!animationEnded && recorder != null && !isPlayer)
        {
            recorders.Add(recorder);
            recorder.enabled = false;
        }
        if (!firstTime)
        {
            return;
        }
        Activate(isPlayer);
    }

    public void OnPlayerActivation(GameObject activator, bool firstTime)
    {
        if (!firstTime)
        {
            return;
        }
        Singleton<GamePlayAnalytics>.GetInstance().ReplaceScreen("GameBoss");
        playerInput = activator.GetComponent<PlayerInput>();
        // When a non-player activation started the fight, the back spikes rise right away here,
        // because RaiseBackSpikes only raises them for player activations.
        if (!activatedByPlayer)
        {
            MoveSpikes(preBridge, true, true);
        }
        // If the intro is still running, time stops and the player's input stays disabled until
        // EndActivation.
        if (!animationEnded)
        {
            timeHandler.StopTime();
            playerInput.enabled = false;
        }
        EventDispatcher.PlayerEnteredBossArea(bossArea);
    }

    public void OnDeactivation(GameObject activator, bool firstTime)
    {
    }

    public void OnPlayerDeactivation(GameObject activator, bool firstTime)
    {
        Singleton<CameraManager>.GetInstance().FollowAvatars();
    }

    private void Replay()
    {
        forward = true;
        playTime = 0;
        animationPlaying = false;
        animationEnded = false;
        // A fresh list each replay drops recorders gathered in the previous run.
        recorders = new List<AvatarRecorder>();
        playerInput = null;
        SetActiveFollowables(false);
        RenderSprites(true);
        enabled = false;
    }

    private void Rewind()
    {
        bossLifeUI.Hide();
        forward = false;
    }

    private void MoveSpikes(Area area, bool activate, bool realtime = false)
    {
        Spikes[] spikes = area.GetComponentsInChildren<Spikes>();
        foreach (Spikes spike in spikes)
        {
            if (activate)
            {
                spike.ActivateSpikes(realtime);
            }
            else
            {
                spike.DeactivateSpikes(realtime);
            }
        }
    }

    private void ShowLifeBar()
    {
        BossLife boss = this.boss.GetComponent<BossLife>(); 
        if (!boss.HideLifeBar)
        {
            bossLifeUI.maxLife = 2;
            bossLifeUI.life = 2;
            bossLifeUI.Show();
        }
        else
        {
            bossLifeUI.Hide();
        }
    }

    public void RaiseBackSpikes()
    {
        bulletWall.GetComponent<Collider>().enabled = true;
        if (activatedByPlayer)
        {
            MoveSpikes(preBridge, true, true);
        }
    }

    public void RaiseFrontSpikes()
    {
        MoveSpikes(postBridge, true, true);
    }

    public void ShakeCamera()
    {
        cameraManager.ShakeCamera(true);
    }

    public void GoToCamera(AnimationEvent key)
    {
        if (activatedByPlayer)
        {
            // The animation event's integer parameter indexes animationFollowables, so it must be
            // within that array's bounds.
            cameraManager.FollowSingle(animationFollowables[key.intParameter]);
        }
    }

    public void BossCamera()
    {
        if (activatedByPlayer)
        {
            cameraManager.WatchBossArea(bossArea);
        }
    }

    public void SetActiveFollowables(bool activate = true)
    {
        foreach (Followable followable in followables)
        {
            followable.gameObject.SetActive(activate);
        }
    }

    public void RenderSprites(bool render)
    {
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.enabled = render;
        }
    }

    public GameObject SpawnBoss()
    {
        boss = spawner.SpawnMob();
        foreach (Alive alive in boss.GetComponentsInChildren<Alive>())
        {
            // Example: life 800 plus 300 extra exceeds a cap of 1000, so the part is set to 1000;
            // 600 plus 300 becomes 900.
            if (alive.life + bossAdditionalLife <= hpCap)
            {
                alive.SetLife(alive.life + bossAdditionalLife);
            }
            else
            {
                alive.SetLife(hpCap);
            }
        }
        return boss;
    }

    public string GetBossName()
    {
        return bossName;
    }

}
