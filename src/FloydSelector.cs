/*
 * Runs a horizontally scrolling ring of character items on the main menu. It builds one item per
 * inspector spec, turns drag, tap and gamepad input into a scroll position, lets that position
 * coast and then settles it on the nearest slot. A per-frame state machine switches between idle
 * scrolling, load and unload animations timed by SelectorAnimator, and a staged sequence that
 * rotates to a newly unlocked character and plays its reveal. Every state pushes the change in
 * scroll position to each item's BubbleMover through UpdateItems, which also marks the item inside
 * the centre dead zone as current. Choosing a centred, available item hands it to the
 * AvatarSpawner once its selection animation ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using TaldeDex;

public class FloydSelector : Singleton<FloydSelector>,
    IBeginDragHandler,
    IEndDragHandler,
    IDragHandler,
    IPointerClickHandler,
    IPointerDownHandler,
    ISituationListener
{
    /// <summary>
    /// Idle handles free scrolling, Loading and Unloading wait for SelectorAnimator to finish, and
    /// NewFloyd runs the unlock reveal; Update dispatches on this value each frame.
    /// </summary>
    public enum State
    {
        Idle,
        Loading,
        Unloading,
        NewFloyd
    }

    /// <summary>
    /// Inspector description of one ring item; BuildSelections copies each field onto a freshly
    /// instantiated FloydSelection and localizes descriptionKey on the way.
    /// </summary>
    [System.Serializable]
    private struct Selection
    {
        public AvatarSpawner.FloydKind floyd;
        public Sticker sticker;
        public RuntimeAnimatorController animatorController;
        public Sprite availableSprite;
        public Sprite sleepSprite;
        public Sprite lockedSprite;

        public string id;
        public string descriptionKey;
    }

    /// <summary>
    /// Persisted under SAVE_KEY; only the wake-up flag is kept.
    /// </summary>
    [System.Serializable]
    public class Memento
    {
        public bool didFloydWakeUp;
    }

    /// <summary>
    /// Tuning for the unlock reveal: the overlay to spawn, how fast the rotation's 0..1 progress
    /// advances per unscaled second, and the easing curve applied to that progress.
    /// </summary>
    [System.Serializable]
    private struct NewFloydSettings
    {
        public GameObject overlayPrefab;
        public float correctionSpeed;
        public AnimationCurve curve;
    }

    /// <summary>
    /// Timer ids are TIMER_ID_ROOT plus a spec id, and store SKUs put SKU_PREFIX_ROOT in front of a
    /// timer id, so spec id "x" gives timer "awake_x" and SKU "timer.awake_x".
    /// </summary>
    private const string TIMER_ID_ROOT = "awake_";
    private const string SKU_PREFIX_ROOT = "timer.";
    private readonly int SITUATION_PRIORITY = 30;
    /// <summary>
    /// An item counts as centred while its local x is within ±50 units; only then is it marked
    /// current or can it be selected directly.
    /// </summary>
    private readonly float SELECTION_DEADZONE = 50f;
    private readonly float MIN_DRAG_TIME = 0.2f;
    private readonly SituationManager.Situations SITUATION = SituationManager.Situations.MainMenu;
    
    /// <summary>
    /// Scales pointer travel in inches (pixels over Screen.dpi) into scroll units; the static
    /// constructor passes this type to RemoteGameDesign.ProcessStaticParams.
    /// </summary>
    [GameDesignParam("GAME", "", Help = "Floyd selector swipe velocity.")]
    private static float sencibility = 300f;

    public SelectionTimer selectionTimer;
    /// <summary>
    /// Distance between neighbouring slots; snap targets are multiples of it and ringSize is this
    /// times the item count.
    /// </summary>
    [SerializeField]
    private float itemsDisplacement = 150f;
    [SerializeField]
    private float correctionSpeed = 10f;
    [SerializeField]
    private float centralDistanceFactor = 3f;
    [SerializeField]
    private GameObject selectionPrefab;
    [SerializeField]
    private GameObject blackOverlay;
    [SerializeField]
    private Selection[] selectionsSpecs;
    [SerializeField]
    private Animator selectionAnimator;
    /// <summary>
    /// Deceleration in scroll units per second squared applied to the fling speed after a drag
    /// ends.
    /// </summary>
    [SerializeField]
    private float drag;
    [SerializeField]
    private NewFloydSettings newFloydSettings;

    private UIWidgetMaker widgetMaker;
    [HideInInspector]
    public FloydSelection currentSelected;
    private GameObject[] selections;
    private int[] selectionsOrder;
    private AvatarSpawner spawner;
    private FloydSelection lastSelection;
    /// <summary>
    /// Accumulated scroll position with no bounds; items only ever receive its change since the
    /// previous UpdateItems.
    /// </summary>
    private float currentX = 0;
    /// <summary>
    /// Scroll change from the latest OnDrag; UpdateIdle turns it into one speed sample per frame
    /// and clears it.
    /// </summary>
    private float deltaX;
    private int lastSpeedIndex;
    /// <summary>
    /// Ring buffer of the last ten per-frame drag speeds, averaged in OnEndDrag to give the fling
    /// speed.
    /// </summary>
    private float[] speeds;
    private float speed = 0;
    private bool dragging = false;
    private bool selecting = false;
    /// <summary>
    /// Position the ring settles toward once speed has dropped to zero.
    /// </summary>
    private float fallTo = 0;
    public float ringSize { get; private set; }
    private CanvasGroup canvasGoup;
    /// <summary>
    /// Read by BuildSelections to skip the intro animation; set on every Start after the first and
    /// by OnEndRewind.
    /// </summary>
    private bool skipLoadAnimation = false;
    /// <summary>
    /// Static, so it outlives this object being destroyed and recreated; only the first Start after
    /// launch, or after OnReset, plays the load animation.
    /// </summary>
    static private bool fistStart = true;
    static readonly int selectHash = Animator.StringToHash("Select");
    static readonly int continueHash = Animator.StringToHash("Continue");
    static readonly int newFloydSplashHash = Animator.StringToHash("NewFloydSplash");

    static FloydSelector()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(FloydSelector));
    }

    private Memento memento;
    const int SAVE_VERSION = 2;
    public const string SAVE_KEY = "FLOYDSELECTOR";

    /// <summary>
    /// Index of the lowest-indexed item with an unlock reveal pending, or -1 when none is.
    /// </summary>
    private int newFloydIndex = -1;
    /// <summary>
    /// Reveal progress: UpdateNewFloyd advances stages 0, 1, 2 and 4 itself, while 3 and 5 are
    /// waits that end only when NewFloydOverlayReady or NewFloydSplash increments the counter.
    /// </summary>
    private int newFloydStage;

    /// <summary>
    /// Start position and 0..1 eased progress of the reveal's rotation.
    /// </summary>
    private float prevX;
    private float correctionTime;
    public SelectorAnimator selectorAnimator { get; private set; }
    /// <summary>
    /// currentX at the end of the previous UpdateItems, so items move by the difference.
    /// </summary>
    private float lastX;
    static public string[] selectionsTimerIds;
    /// <summary>
    /// True from the SituationManager running this listener until the last pending reveal finishes;
    /// UpdateNewFloyd does nothing while it is false.
    /// </summary>
    private bool inMainMenuSituation = false;
    private System.Action<SituationManager.Situations, ISituationListener> situationCallback;

    public State state { get; private set; }

    public float publicIDF
    {
        get
        {
            return centralDistanceFactor;
        }
    }

    public float publicID
    {
        get
        {
            return itemsDisplacement;
        }
    }

    /// <summary>
    /// Backed by the memento, so writes land in the object registered with persistent storage;
    /// RegisterWakeUp is the only writer here.
    /// </summary>
    public bool didFloydWakeUp
    {
        get
        {
            return memento.didFloydWakeUp;
        }
        private set
        {
            memento.didFloydWakeUp = value;
        }
    }

    /// <summary>
    /// Stored data is used only when the key exists at the current SAVE_VERSION; otherwise a
    /// default memento is created and registered under the key.
    /// </summary>
    private void LoadMementoFromStorage()
    {
        var store = Services.GetInstance().GetPersistentStorage();
        if (store.HasKey(SAVE_KEY) && store.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
        {
            memento = store.Load<Memento>(SAVE_KEY, false);
        }
        else
        {
            memento = new Memento();
            store.Register(SAVE_KEY, memento, SAVE_VERSION, false);
        }
    }

    /// <summary>
    /// Loading in Awake makes the memento available before any Start reads didFloydWakeUp.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        LoadMementoFromStorage();
    }

    /// <summary>
    /// Clears this selector's key and every item's own key; relies on selections, which Start
    /// fills.
    /// </summary>
    public void DeleteMementos(IPersistentStorage storage)
    {
        storage.DeleteKey(SAVE_KEY);
        for (var i = 0; i < selections.Length; ++i)
        {
            storage.DeleteKey(selections[i].GetComponent<FloydSelection>().saveKey);
        }
    }

    private void Start()
    {
        canvasGoup = GetComponentInParent<CanvasGroup>();
        spawner = Singleton<AvatarSpawner>.GetInstance();
        selectorAnimator = GetComponent<SelectorAnimator>();

        widgetMaker = Singleton<UIWidgetMaker>.GetInstance();

        // Empty arrays give BuildSelections something to resize; selectionsTimerIds is static and
        // shared by all instances.
        selectionsTimerIds = new string[0];
        selections = new GameObject[0];
        selectionsOrder = new int[0];

        // onRestart is wired to both OnEndRewind and OnGameOver.
        EventDispatcher.onEndRewind += OnEndRewind;
        EventDispatcher.onRestart += OnEndRewind;
        EventDispatcher.onGameOverToMainMenu += OnMainMenu;
        EventDispatcher.onStartReplay += Hide;
        EventDispatcher.onGameOver += OnGameOver;
        EventDispatcher.onRestart += OnGameOver;
        EventDispatcher.onGameStateReset += OnReset;
        EventDispatcher.onWakeUpFloyd += RegisterWakeUp;


        if (fistStart)
        {
            fistStart = false;
        }
        else
        {
            skipLoadAnimation = true;
        }

        state = State.Idle;

        BuildSelections();

        // Assumes at least one spec; the first item is current until UpdateItems finds a centred
        // one.
        currentSelected = selections[0].GetComponent<FloydSelection>();
        currentX = 0;
    }

    /// <summary>
    /// Mirrors every subscription made in Start, checks that SituationManager still exists before
    /// unregistering, and clears the static lastFloydSelection so it does not keep an item of this
    /// destroyed selector.
    /// </summary>
    protected override void OnDestroy()
    {
        EventDispatcher.onEndRewind -= OnEndRewind;
        EventDispatcher.onRestart -= OnEndRewind;
        EventDispatcher.onGameOverToMainMenu -= OnMainMenu;
        EventDispatcher.onStartReplay -= Hide;
        EventDispatcher.onGameOver -= OnGameOver;
        EventDispatcher.onRestart -= OnGameOver;
        EventDispatcher.onGameStateReset -= OnReset;
        EventDispatcher.onWakeUpFloyd -= RegisterWakeUp;

        if (Singleton<SituationManager>.GetInstance() != null)
        {
            Singleton<SituationManager>.GetInstance().UnregisterListener(SituationManager.Situations.MainMenu, this);
        }

        AvatarSpawner.lastFloydSelection = null;
        base.OnDestroy();
    }

    // Builds selections and positions them accordingly
    void BuildSelections()
    {
        int item = 0;
        System.Array.Resize(ref selections, selectionsSpecs.Length);
        System.Array.Resize(ref selectionsOrder, selectionsSpecs.Length);
        System.Array.Resize(ref selectionsTimerIds, selectionsSpecs.Length);

        foreach (Selection selectionSpec in selectionsSpecs)
        {
            GameObject selectionObj = Instantiate(selectionPrefab, transform.position, Quaternion.identity);
            selectionObj.transform.SetParent(transform, true);

            FloydSelection floydSelection = selectionObj.GetComponent<FloydSelection>();
            floydSelection.floyd = selectionSpec.floyd;
            floydSelection.sticker = selectionSpec.sticker;
            floydSelection.availableSprite = selectionSpec.availableSprite;
            floydSelection.sleepSprite = selectionSpec.sleepSprite;
            floydSelection.lockedSprite = selectionSpec.lockedSprite;
            floydSelection.id = selectionSpec.id;
            floydSelection.floydDescription = Services.GetInstance().GetI18NSupport().LocalizeString(selectionSpec.descriptionKey);
            // The item's child animator is deactivated while its controller is swapped and
            // reactivated afterwards.
            Animator anim = selectionObj.GetComponentInChildren<Animator>();
            anim.gameObject.SetActive(false);
            anim.runtimeAnimatorController = selectionSpec.animatorController;
            anim.gameObject.SetActive(true);

            selections[item] = selectionObj;
            selectionsTimerIds[item] = $"{TIMER_ID_ROOT}{selectionSpec.id}";
            selectionsOrder[item] = item;
            item++;
        }

        // With 5 specs and the default spacing of 150 the ring is 750 units long.
        ringSize = selections.Length * itemsDisplacement;
        // A pending unlock registers for the MainMenu situation, so the reveal can wait until
        // SituationManager calls Run.
        newFloydIndex = NextFloydToUnlock();
        if (newFloydIndex != -1)
        {
            Singleton<SituationManager>.GetInstance().RegisterListener(SituationManager.Situations.MainMenu, this);
        }

        // The first start plays the load animation and leaves the unlock check to UpdateLoading; a
        // skipped load enters NewFloyd at once when an unlock is pending and otherwise stays Idle.
        if (!skipLoadAnimation)
        {
            state = State.Loading;
            selectorAnimator.StartAnimation(item);
        }
        else
        {
            skipLoadAnimation = false;
            if (newFloydIndex != -1)
            {
                state = State.NewFloyd;
            }
        }

        // On a fresh object currentX is still 0 here, so each mover is placed from its index
        // alone.
        for (int i = 0; i < selections.Length; ++i)
        {
            selections[i].GetComponent<BubbleMover>().SetSelector(this);
            selections[i].GetComponent<BubbleMover>().SetInitialPosition(i, currentX);
        }
    }

    /// <summary>
    /// A tap stops any coasting and snaps to the nearest slot: at currentX 220 with spacing 150,
    /// fallTo is round(1.47) × 150 = 150.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        speed = 0;
        fallTo = Mathf.Round(currentX / itemsDisplacement) * itemsDisplacement;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// A new buffer per drag keeps samples from the previous swipe out of this fling.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        speeds = new float[10];
        lastSpeedIndex = 0;
        dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // While the tutorial is in its OpenStats state, drags do not scroll the ring.
        if (Singleton<TutorialManager>.GetInstance().GetState() == Animator.StringToHash("OpenStats"))
        {
            return;
        }

        // For example 40 px at 160 dpi with sencibility 300 moves the ring 75 units, half a
        // default slot.
        currentX = currentX + (eventData.delta.x / Screen.dpi * sencibility);
        deltaX = eventData.delta.x / Screen.dpi * sencibility;

        UpdateItems();
    }

    /// <summary>
    /// Averages all ten slots, and slots a short drag never filled stay 0: three frames at 600
    /// units/s give a fling of 180.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        speed = 0;
        foreach (float sp in speeds)
        {
            speed += sp / 10;
        }
        dragging = false;
    }

    void Update()
    {
        // A timeScale of 0 freezes every state, including the reveal that otherwise runs on
        // unscaled time.
        if (Time.timeScale == 0)
        {
            return;
        }

        switch (state)
        {
            case State.Idle:
                UpdateIdle();
                break;
            case State.Loading:
                UpdateLoading();
                break;
            case State.Unloading:
                UpdateUnloading();
                break;
            case State.NewFloyd:
                UpdateNewFloyd();
                break;
        }
    }

    /// <summary>
    /// During a drag only speed samples are recorded, since OnDrag already moves the items;
    /// afterwards the ring coasts, then eases onto fallTo.
    /// </summary>
    void UpdateIdle()
    {
        if (dragging)
        {
            // The index advances before writing, so slot 0 is the last one filled in each cycle of
            // ten.
            lastSpeedIndex = (lastSpeedIndex + 1) % 10;
            speeds[lastSpeedIndex] = deltaX / Time.deltaTime;
            deltaX = 0;

            return;
        }

        if (Mathf.Abs(speed) > 0)
        {
            currentX += speed * Time.deltaTime;
            // The reduction is clamped to the current magnitude, so speed lands on exactly 0 and
            // never changes sign: speed 100 with drag 500 and a 0.25 s frame loses only 100.
            speed -= Mathf.Clamp(drag * Time.deltaTime, 0, Mathf.Abs(speed)) * Mathf.Sign(speed);

            if (Mathf.Abs(speed) == 0)
            {
                // The snap target is picked once, on the frame the coast ends.
                fallTo = Mathf.Round(currentX / itemsDisplacement) * itemsDisplacement;
            }
        }
        else
        {
            if (currentX != fallTo)
            {
                // Exponential ease toward fallTo, snapped once within 1 unit so the inequality
                // above turns false and settling stops.
                if (Mathf.Abs(currentX - fallTo) > 1)
                {
                    currentX = Mathf.Lerp(currentX, fallTo, Time.deltaTime * correctionSpeed);
                }
                else
                {
                    currentX = fallTo;
                }
            }
        }

        UpdateItems();
    }

    /// <summary>
    /// After the intro finishes the pending unlock is looked up again and decides between Idle and
    /// NewFloyd.
    /// </summary>
    void UpdateLoading()
    {
        if (!selectorAnimator.IsAnimating())
        {
            newFloydIndex = NextFloydToUnlock();
            if (newFloydIndex == -1)
            {
                state = State.Idle;
            }
            else
            {
                state = State.NewFloyd;
            }
        }

        UpdateItems();
    }

    void UpdateUnloading()
    {
        if (!selectorAnimator.IsAnimating())
        {
            state = State.Idle;
        }

        UpdateItems();
    }

    /// <summary>
    /// Waits while the canvas is hidden and until SituationManager has run this listener; several
    /// stages can complete in one frame when nothing holds them.
    /// </summary>
    void UpdateNewFloyd()
    {
        if (canvasGoup.alpha == 0)
        {
            return;
        }

        if (!inMainMenuSituation)
        {
            return;
        }

        // Start
        if (newFloydStage == 0)
        {
            Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(true);
            widgetMaker.LockScreen(true, UIWidgetMaker.Order.Last);

            selectionTimer.LockTimer();
            selectionTimer.gameObject.SetActive(false);
            // Offsetting currentX by the item's internal x, as Select does for an off-centre item,
            // sets the target that brings the new item to the centre.
            float relPos = selections[newFloydIndex].GetComponent<BubbleMover>().GetInternalX();
            fallTo = currentX - relPos;
            prevX = currentX;
            correctionTime = 0;
            newFloydStage++;
        }

        // Rotate to
        if (newFloydStage == 1)
        {
            if (correctionTime < 1)
            {
                // The curve eases the lerp between start and target, and progress advances with
                // unscaled time: at correctionSpeed 2 the turn takes about half a second.
                currentX = Mathf.Lerp(prevX, fallTo, newFloydSettings.curve.Evaluate(correctionTime));
                correctionTime += Time.unscaledDeltaTime * newFloydSettings.correctionSpeed;
            }
            else
            {
                currentX = fallTo;
                newFloydStage++;
            }
        }

        // Overlay
        if (newFloydStage == 2)
        {
            // Shows the black overlay and hands the spawned overlay this selector and the new
            // item; the counter then waits at 3 for a callback.
            blackOverlay.SetActive(true);

            GameObject overlay = Instantiate(newFloydSettings.overlayPrefab, Vector3.zero, Quaternion.identity);
            overlay.transform.SetParent(transform.parent, false);
            overlay.GetComponent<NewFloydOverlay>().Initialize(this, selections[newFloydIndex].GetComponent<FloydSelection>());
            newFloydStage++;
        }

        // Marks the item ready and fires its splash trigger; the counter then waits at 5 for the
        // other callback.
        if (newFloydStage == 4)
        {
            selections[newFloydIndex].GetComponent<FloydSelection>().UnlockAnimationReady();
            selections[newFloydIndex].GetComponentInChildren<Animator>().SetTrigger(newFloydSplashHash);
            newFloydStage++;
        }

        // Restores camera, screen lock, overlay and timer, then looks for another pending unlock;
        // if one exists the state stays NewFloyd and the cycle restarts at stage 0, otherwise the
        // stored callback reports the MainMenu situation done and scrolling returns to Idle.
        if (newFloydStage == 6)
        {
            Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(false);
            blackOverlay.SetActive(false);

            newFloydStage = 0;
            widgetMaker.LockScreen(false, UIWidgetMaker.Order.Last);

            selectionTimer.UnlockTimer();
            selectionTimer.ResetTimer();
            newFloydIndex = NextFloydToUnlock();
            if (newFloydIndex == -1)
            {
                if (situationCallback != null)
                {
                    situationCallback.Invoke(SituationManager.Situations.MainMenu, this);
                }
                inMainMenuSituation = false;
                state = State.Idle;
            }
        }

        UpdateItems();
    }

    /// <summary>
    /// Both callbacks only increment the stage counter, so a call outside a waiting stage moves the
    /// reveal forward early.
    /// </summary>
    public void NewFloydSplash()
    {
        newFloydStage++;
    }

    public void NewFloydOverlayReady()
    {
        newFloydStage++;
    }

    /// <summary>
    /// With no avatars spawned yet and the MainTutoCompleted checkpoint reached, the world selector
    /// screen comes first and WorldSelectedCallback finishes the selection.
    /// </summary>
    public void SelectCurrent()
    {
        if (currentSelected != null)
        {
            if (Singleton<AvatarSpawner>.GetInstance().spawnedAvatars == 0 && Singleton<TutorialManager>.GetInstance().WasItReachedCheckpoint("MainTutoCompleted"))
            {
                //Tutorial is running behind floyd selector
                Singleton<UIWidgetMaker>.GetInstance().MakeWorldSelectorScreen(WorldSelectedCallback);
            }
            else
            {
                Select(currentSelected.gameObject);
            }
        }
    }

    private void WorldSelectedCallback()
    {
        Select(currentSelected.gameObject);
    }

    /// <summary>
    /// Ignored while a selection animation runs. A centred, available item starts the unload and
    /// spawn; an off-centre available item only scrolls to it; an unavailable one only becomes
    /// lastSelection.
    /// </summary>
    private void Select(GameObject selectedObject)
    {
        FloydSelection selection = selectedObject.GetComponent<FloydSelection>();
        if (selection == null || selecting)
        {
            return;
        }

        lastSelection = selection;

        if (selection.IsAvailable())
        {
            if (Mathf.Abs(selectedObject.transform.localPosition.x) < SELECTION_DEADZONE)
            {
                AvatarSpawner.lastFloydSelection = lastSelection;
                EventDispatcher.AvatarSelected();

                selectionTimer.StartReplay();

                state = State.Unloading;
                selectorAnimator.StartAnimation(selections.Length);
                selectionAnimator.SetTrigger(selectHash);
                StartCoroutine(SelectionAnimation(selection));
            }
            else
            {
                // Takes the shorter way round the ring: with ringSize 750 an internal x of 600
                // becomes -150, moving the ring 150 units instead of 600.
                float relPos = selectedObject.GetComponent<BubbleMover>().GetInternalX();
                if (relPos >= ringSize / 2)
                {
                    relPos -= ringSize;
                }
                fallTo = currentX - relPos;
            }
        }
    }

    /// <summary>
    /// selecting blocks further Select calls; the item gets the spawner's next avatar position and
    /// a callback, and the coroutine polls each frame until that callback fires before spawning the
    /// item's kind.
    /// </summary>
    private IEnumerator SelectionAnimation(FloydSelection selection)
    {
        selecting = true;
        bool waiting = true;
        selection.Selected(() => { waiting = false; }, spawner.GetNextAvatarPosition());

        while (waiting)
        {
            yield return null;
        }

        spawner.Spawn(selection.floyd);
        selecting = false;
    }

    /// <summary>
    /// Shows the selector again and fires the Continue trigger on the selection animator.
    /// </summary>
    private void OnEndRewind()
    {
        skipLoadAnimation = true;
        selectionAnimator.SetTrigger(continueHash);
        Show();
    }

    /// <summary>
    /// Reactivates the parent and replays the selector animation for all items while leaving the
    /// state Idle, so no unlock check follows it as it would after Loading.
    /// </summary>
    private void OnMainMenu()
    {
        Services.GetInstance().GetStore().OnLevelEnded();

        transform.parent.gameObject.SetActive(true);

        state = State.Idle;
        selectorAnimator.StartAnimation(selections.Length);

        Show();
    }

    /// <summary>
    /// Hides the selector and resets every item's store price factor.
    /// </summary>
    private void OnGameOver()
    {
        canvasGoup.alpha = 0f;
        canvasGoup.blocksRaycasts = false;
        ResetProductsPriceFactors();
    }

    private void OnReset()
    {
        fistStart = true;
    }

    private void ResetProductsPriceFactors()
    {
        var store = Services.GetInstance().GetStore();
        for (int i = 0; i < selectionsTimerIds.Length; ++i)
        {
            // Each item's SKU gets its price factor reset to 1.
            store.ResetProductPriceFactor($"{SKU_PREFIX_ROOT}{selectionsTimerIds[i]}", 1f);
        }
    }

    /// <summary>
    /// Restores visibility and input, pushes the current scroll to the items and resets each child
    /// item's animation.
    /// </summary>
    private void Show()
    {
        canvasGoup.alpha = 1;
        canvasGoup.blocksRaycasts = true;
        UpdateItems();
        foreach (FloydSelection fsel in GetComponentsInChildren<FloydSelection>())
        {
            fsel.ResetAnim();
        }
    }

    private void Hide()
    {
        canvasGoup.alpha = 0;
        canvasGoup.blocksRaycasts = false;
    }

    /// <summary>
    /// Movers receive the change since the last call, so lastX must be refreshed at the end of
    /// every pass; lock checks run only while Idle. Each item inside the dead zone becomes
    /// currentSelected in index order, so with overlap the highest index wins, and only a centred
    /// item in the Sleep state has its Z spawner switched on.
    /// </summary>
    private void UpdateItems()
    {
        for (int i = 0; i < selections.Length; ++i)
        {
            selections[i].GetComponent<BubbleMover>().Move(currentX - lastX);
            if (state == State.Idle)
            {
                selections[i].GetComponent<FloydSelection>().CheckLocked(selections[i].transform.localPosition.x);
            }

            if (Mathf.Abs(selections[i].transform.localPosition.x) < SELECTION_DEADZONE)
            {
                // setup main selection
                currentSelected = selections[i].GetComponent<FloydSelection>();
                if (currentSelected.state == FloydSelection.FloydState.Sleep)
                {
                    currentSelected.SetActivateZSpawner(true);
                }

            }
            else
            {
                selections[i].GetComponent<FloydSelection>().SetActivateZSpawner(false);
            }
        }

        lastX = currentX;
    }

    /// <summary>
    /// Returns the live array, which BuildSelections fills with 0..n-1; callers share it rather
    /// than a copy.
    /// </summary>
    public int[] GetSelectionsOrder()
    {
        return selectionsOrder;
    }

    private int NextFloydToUnlock()
    {
        for (int i = 0; i < selections.Length; ++i)
        {
            if (selections[i].GetComponent<FloydSelection>().UnlockAnimationToShow())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Targets the slot one step per unit of right from currentX, not from the previous target:
    /// currentX 160, spacing 150 and right -1 give round(10 / 150) × 150 = 0.
    /// </summary>
    public void SetFallToRelative(int right)
    {
        fallTo = Mathf.Round((currentX + (itemsDisplacement * right)) / itemsDisplacement) * itemsDisplacement;
    }

    public void CheckForDisableTimersFeature()
    {
        for (var i = 0; i < selections.Length; ++i)
        {
            selections[i].GetComponent<FloydSelection>().CheckForFeature();
        }
    }

    /// <summary>
    /// Sets the persisted flag whatever kind and string arrive.
    /// </summary>
    void RegisterWakeUp(AvatarSpawner.FloydKind kind, string t)
    {
        didFloydWakeUp = true;
    }

    #region situation listener implementation
    /// <summary>
    /// Keeps the callback UpdateNewFloyd invokes once no reveal is left, and opens the gate that
    /// reveal waits on.
    /// </summary>
    void ISituationListener.Run(SituationManager.Situations situation, System.Action<SituationManager.Situations, ISituationListener> callback)
    {
        situationCallback = callback;
        inMainMenuSituation = true;
    }

    int ISituationListener.GetPriority()
    {
        return SITUATION_PRIORITY;
    }
    #endregion
}
