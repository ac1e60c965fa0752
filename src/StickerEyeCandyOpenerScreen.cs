/*
 * Runs the sticker-pack opening screen. ConfigureStickerOpenScreen picks a layout, spawns the
 * first pack art and up to two dummy packs, and starts a timed wait before the pack can be opened.
 * A long enough drag sets openCommand, and Update turns that into OpenCurrentPack once the art
 * reports it is ready. The art's open action calls OnPackOpened, which plays the XP, gem and coin
 * drops. SaveStickers waits until every sticker is saved, then NextPack either shows the next pack
 * or closes the screen, restoring time, audio, level-up and the store lock.
 */
using System;
using System.Collections;
using TaldeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StickerEyeCandyOpenerScreen : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	/// <summary>
	/// Look of one reward flare, read by SpawnFlareFx: the prefab, the scale it tweens to, one
	/// duration shared by the alpha and scale tweens, and the image tint.
	/// </summary>
	[Serializable]
	public struct FlareSettings
	{
		public GameObject flarePrefab;

		public Vector3 finalScale;

		public float duration;

		public Color color;
	}

	/// <summary>
	/// Turned into pixels in Start. For example, 15 on a screen 1080 pixels wide gives a 162-pixel
	/// threshold along either axis.
	/// </summary>
	[GameDesignParam("PACKS", "", Help = "Percent of the screen needed to drag to open a sticker pack.")]
	public static float dragDistanceScreenPercent = 15f;

	/// <summary>
	/// Seconds of internalTimer, in unscaled time, that must pass after a pack is shown before a
	/// drag can set openCommand.
	/// </summary>
	[GameDesignParam("PACKS", "", Help = "How much you will have to wait before be able to open the pack.")]
	private static float openPackTimer = 0.1f;

	/// <summary>
	/// Counts unscaled time since the current pack was shown. ConfigureStickerOpenScreen and
	/// ShowNextPack reset it to zero.
	/// </summary>
	private float internalTimer;

	[SerializeField]
	private float fxZOffset = -1200f;

	[SerializeField]
	private RectTransform albumTransform;

	/// <summary>
	/// Chosen by pack count minus one and clamped to the last entry, or index 0 when dummies are
	/// hidden. parents[0] holds the live pack, and parents[1] and parents[2] hold the dummies.
	/// </summary>
	[SerializeField]
	private PacksLayout[] layouts;

	[SerializeField]
	private GameObject stickerPacksArtPrefab;

	[SerializeField]
	private GameObject dummyStickerPackPrefab;

	[SerializeField]
	private GameObject countText;

	[SerializeField]
	private GameObject countTextShadow;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private Button claimButton;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private GameObject awesomeButton;

	/// <summary>
	/// Used by DropSequence when there is no XP to drop and the pack has no gems or coins.
	/// </summary>
	[SerializeField]
	private FlareSettings emptyFlareSettings;

	[SerializeField]
	private FlareSettings xpFlareSettings;

	[SerializeField]
	private FlareSettings gemsFlareSettings;

	[SerializeField]
	private FlareSettings coinsFlareSettings;

	[SerializeField]
	private Vector3 xpItemsOffset;

	private Gyroscope gyro;

	private Accelerometer acc;

	private float dragDistance;

	/// <summary>
	/// WaitForAnimation overwrites this from the pack art, so 1.8 only holds until that first runs.
	/// </summary>
	private float openStickerPackWaitTime = 1.8f;

	private bool dropXpItems;

	/// <summary>
	/// Set by WaitForAnimation once its wait ends, and cleared by OpenCurrentPack, so each pack
	/// opens at most once per wait.
	/// </summary>
	private bool readyToOpenPacks;

	private Vector2 startDragPos;

	private PacksLayout selectedLayout;

	private Animator screenAnimator;

	private Animator albumAnimator;

	private StickerPackArt currentStickerPackArt;

	/// <summary>
	/// Makes a NextPack coroutine started while another is still running return without doing
	/// anything.
	/// </summary>
	private bool executingNextPack;

	private StickerPack[] packs;

	private DummyStickerPack leftDummy;

	private DummyStickerPack rightDummy;

	private Action destroyCallback;

	private int currentPackIndex;

	/// <summary>
	/// Set by OnDrag, checked every frame in Update, and cleared in ShowNextPack so a drag on the
	/// previous pack does not carry over.
	/// </summary>
	private bool openCommand;

	private const string STINGER_PACK_REGULAR = "stinger_pack_regular";

	private const string STINGER_PACK_SPECIAL = "stinger_pack_special";

	private const string STINGER_PACK_MAGIC = "stinger_pack_magic";

	private const string STINGER_PACK_ULTRA = "stinger_pack_ultra";

	private const string STINGER_PACK_FLOYD = "stinger_pack_floyd";

	private const string PAUSE_ALL = "pause_all";

	private const string MUSIC_PACK_OPENING = "music_pack_opening";

	private const string MUSIC_PACK_STOP = "music_pack_opening_stop";

	private const string RESUME_ALL = "resume_all";

	/// <summary>
	/// Animator and tutorial hashes, computed once per instance. The tutorial ones are sent to
	/// TutorialManager or compared with its current state.
	/// </summary>
	private int enter_triggerHash = Animator.StringToHash("enter");

	private int open_triggerHash = Animator.StringToHash("open");

	private int next_triggerHash = Animator.StringToHash("nextpack");

	private int exit_triggerHash = Animator.StringToHash("exit");

	private int tutorialReadyOpenHash = Animator.StringToHash("PackReadyToOpen");

	private int tutorialOpenHash = Animator.StringToHash("StickerPackOpened");

	private int tutorialStickersCollectedHash = Animator.StringToHash("StickersCollected");

	private int tutorialWaitingForStickersCollectedsHash = Animator.StringToHash("WaitingForStickersCollecteds");

	private int openBlobHash = Animator.StringToHash("OpenBlobPack");

	private int move_left_trigger_hash = Animator.StringToHash("move_left");

	private int move_right_trigger_hash = Animator.StringToHash("move_right");

	private int totalPacks = 1;

	/// <summary>
	/// Runs once before the type is first used, so the GameDesignParam-tagged statics are processed
	/// before any instance reads them.
	/// </summary>
	static StickerEyeCandyOpenerScreen()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(StickerEyeCandyOpenerScreen));
	}

	private void Awake()
	{
		// NextPack switches the UI camera off again on each exit path.
		Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(active: true);
	}

	private void Start()
	{
		EventDispatcher.PackScreenOpen();
		screenAnimator = GetComponent<Animator>();
		albumAnimator = albumTransform.GetComponent<Animator>();
		// Game time stays stopped until NextPack calls StartTime, which is why timers here use
		// unscaled or realtime values.
		Singleton<TimeScaleHandler>.GetInstance().StopTime();
		Singleton<PlayerExp>.GetInstance().Show(visible: true);
		dragDistance = (float)Screen.width * 0.01f * dragDistanceScreenPercent;
		ClickableForDescription.DisableDescriptions();
		// The claim button ignores clicks until StickersReady runs.
		claimButton.image.raycastTarget = false;
		// The counter stops PAUSE_ALL from being sent when audio is already paused. NextPack
		// decrements it when it sends RESUME_ALL.
		if (WwiseSetSwitch.pauseCounter < 1)
		{
			WwiseEventManager.SendSFXEvent(PAUSE_ALL, base.gameObject);
			WwiseSetSwitch.pauseCounter++;
		}
		WwiseEventManager.SendSFXEvent(MUSIC_PACK_OPENING, base.gameObject);
	}

	private void OnDestroy()
	{
		ClickableForDescription.EnableDescriptions();
	}

	/// <summary>
	/// Needs at least one pack, because packs[0] is read. With dummies shown, 5 packs and 3 layouts
	/// use layouts[2], and 2 packs use layouts[1]; without dummies, layouts[0] is used. Dummies
	/// stand only for packs 1 and 2.
	/// </summary>
	public void ConfigureStickerOpenScreen(StickerPack[] packs, bool giveXP = true, bool showDummies = true, Action destroyCallback = null)
	{
		this.destroyCallback = destroyCallback;
		this.packs = packs;
		// Fetched once, then passed to every pack art's shader shifter.
		if (gyro == null || acc == null)
		{
			gyro = Singleton<Gyroscope>.GetInstance();
			acc = Singleton<Accelerometer>.GetInstance();
		}
		if (showDummies)
		{
			if (packs.Length > layouts.Length)
			{
				selectedLayout = layouts[layouts.Length - 1];
			}
			else
			{
				selectedLayout = layouts[packs.Length - 1];
			}
		}
		else
		{
			selectedLayout = layouts[0];
		}
		// The store stays locked until NextPack unlocks it on exit.
		Singleton<StoreButton>.GetInstance().Lock(true);
		selectedLayout.gameObject.SetActive(true);
		totalPacks = packs.Length;
		currentPackIndex = 0;
		currentStickerPackArt = InstantiatePack(currentPackIndex);
		if (totalPacks > 1 && showDummies)
		{
			leftDummy = InstantiateDummy(packs[1].packType, 1);
		}
		if (totalPacks > 2 && showDummies)
		{
			rightDummy = InstantiateDummy(packs[2].packType, 2);
		}
		// readyToOpenPacks stays false until this wait ends.
		StartCoroutine(WaitForAnimation());
		dropXpItems = giveXP;
		UpdateCountText();
		countText.SetActive(value: true);
		backButton.SetActive(value: false);
		internalTimer = 0f;
		// The first pack's stinger plays 0.3 s of realtime after setup.
		StartCoroutine(PlayPackSound(packs[0].packType, 0.3f));
	}

	/// <summary>
	/// Places a dummy at the origin of the layout parent that matches its index. The dummy's type
	/// is read from packs[index].
	/// </summary>
	private DummyStickerPack InstantiateDummy(StickerPack.PackType type, int index)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(dummyStickerPackPrefab);
		DummyStickerPack component = gameObject.GetComponent<DummyStickerPack>();
		component.SetType(packs[index].packType);
		component.transform.SetParent(selectedLayout.parents[index]);
		component.transform.localPosition = Vector3.zero;
		return component;
	}

	/// <summary>
	/// Takes the art from Pool, sets it at parents[0] with zero position and unit scale, and
	/// connects it to the gyro, target, screen and album. It also registers OnPackOpened as the
	/// action run when the pack opens.
	/// </summary>
	private StickerPackArt InstantiatePack(int packIndex)
	{
		GameObject gameObject = Pool.Instantiate(stickerPacksArtPrefab);
		StickerPackArt component = gameObject.GetComponent<StickerPackArt>();
		component.SetupPackType(packs[packIndex].packType, packs[packIndex].origin);
		gameObject.transform.SetParent(selectedLayout.parents[0]);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		gameObject.GetComponent<StickerPackGyroRotation>().SetTarget(target);
		gameObject.GetComponent<StickerPackShaderShifter>().SetGyroSystem(gyro, acc);
		component.SetScreen(this);
		component.SetAlbumTransform(albumTransform);
		component.SetupStickers(packs[packIndex]);
		component.SetOpenAction(OnPackOpened);
		return component;
	}

	/// <summary>
	/// Disables the claim button so it cannot fire twice, triggers the nextpack animation, saves
	/// the stickers, and hands off to WaitForNextPack.
	/// </summary>
	public void SaveStickers()
	{
		claimButton.image.raycastTarget = false;
		screenAnimator.SetTrigger(next_triggerHash);
		DragueableUIStickers.SaveAllStickersToAlbum();
		StartCoroutine(WaitForNextPack());
	}

	public void StickersReady()
	{
		claimButton.image.raycastTarget = true;
	}

	/// <summary>
	/// Checks at the end of each frame until every sticker is saved. If more packs remain, NextPack
	/// starts at once. On the last pack it first waits until no stickers are active, then triggers
	/// the album's enter animation.
	/// </summary>
	private IEnumerator WaitForNextPack()
	{
		while (!DragueableUIStickers.AreAllStickersSaved())
		{
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(DragueableUIStickers.DestroyAllStickers());
		// For 3 packs at index 1, 2 <= 2, so another pack remains. At index 2 the check fails.
		if (currentPackIndex + 1 <= packs.Length - 1)
		{
			StartCoroutine(NextPack());
			yield break;
		}
		while (DragueableUIStickers.AreActiveStickers())
		{
			yield return new WaitForEndOfFrame();
		}
		albumAnimator.SetTrigger(enter_triggerHash);
		StartCoroutine(NextPack());
	}

	public void OnPackOpened()
	{
		screenAnimator.SetTrigger(open_triggerHash);
		// Level-up stays off during the drops and is switched back on in NextPack's exit paths.
		Singleton<PlayerExp>.GetInstance().EnableLevelUp(value: false);
		StartCoroutine(DropSequence());
	}

	private void Update()
	{
		// Unscaled because game time is stopped while this screen is open.
		internalTimer += Time.unscaledDeltaTime;
		// Repeated calls do nothing once the pack has opened, because OpenCurrentPack checks
		// opened and readyToOpenPacks.
		if (!(currentStickerPackArt == null) && currentStickerPackArt.IsReadyToOpen() && openCommand)
		{
			OpenCurrentPack();
		}
	}

	/// <summary>
	/// Plays drops in the order XP, gems, coins, and waits for the realtime duration returned by
	/// each Make...FromUI call before the next one. With no XP and no currency, only the empty
	/// flare is shown.
	/// </summary>
	private IEnumerator DropSequence()
	{
		if (!dropXpItems && currentStickerPackArt.stickersPack.GetGems() <= 0 && currentStickerPackArt.stickersPack.GetCoins() <= 0)
		{
			SpawnFlareFx(emptyFlareSettings, base.transform.position);
			yield break;
		}
		if (dropXpItems)
		{
			SpawnFlareFx(xpFlareSettings, base.transform.position);
			yield return new WaitForSecondsRealtime(Singleton<UIWidgetMaker>.GetInstance().MakeXpItemsFromUI(currentStickerPackArt.stickersPack.GetXP(), base.transform.position + xpItemsOffset, UiXpItemsController.XpRewardType.Packs, skipAnikmation: false));
		}
		if (currentStickerPackArt.stickersPack.GetGems() > 0)
		{
			// Currency is saved before the bag display changes.
			EventDispatcher.SaveCurrency();
			GemBag.CurrentGemBag.ShowGemsMinusQuantity(currentStickerPackArt.stickersPack.GetGems());
			SpawnFlareFx(gemsFlareSettings, base.transform.position);
			yield return new WaitForSecondsRealtime(Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(currentStickerPackArt.stickersPack.GetGems(), base.transform.position, UiCurrencyItemsController.CurrencyType.Gems, fxZOffset));
		}
		if (currentStickerPackArt.stickersPack.GetCoins() > 0)
		{
			EventDispatcher.SaveCurrency();
			CoinBag.CurrentCoinBag.ShowCoinsMinusQuantity(currentStickerPackArt.stickersPack.GetCoins());
			SpawnFlareFx(coinsFlareSettings, base.transform.position);
			yield return new WaitForSecondsRealtime(Singleton<UIWidgetMaker>.GetInstance().MakeCurrencyItemsFromUI(currentStickerPackArt.stickersPack.GetCoins(), base.transform.position, UiCurrencyItemsController.CurrencyType.Coins, fxZOffset));
		}
	}

	private void UpdateCountText()
	{
		// For example, index 1 of 3 packs shows "2/3". The shadow copies the same text.
		countText.GetComponent<TextMesh>().text = (currentPackIndex + 1) + "/" + totalPacks;
		countTextShadow.GetComponent<TextMesh>().text = countText.GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// FREE packs take a different wait time from the art. After the wait, the pack is marked
	/// ready, the tutorial is told if one is running, and the art's ReadyArt coroutine starts.
	/// </summary>
	private IEnumerator WaitForAnimation()
	{
		if (currentStickerPackArt.stickersPack.packType == StickerPack.PackType.FREE)
		{
			openStickerPackWaitTime = currentStickerPackArt.GetOpenFreeStickerPackWaitTime();
		}
		else
		{
			openStickerPackWaitTime = currentStickerPackArt.GetOpenStickerPackWaitTime();
		}
		yield return new WaitForSecondsRealtime(openStickerPackWaitTime);
		readyToOpenPacks = true;
		// The bool cast checks that the LevelInfo object exists before InTutorial is called.
		if ((bool)Singleton<LevelInfo>.GetInstance() && Singleton<LevelInfo>.GetInstance().InTutorial())
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(tutorialReadyOpenHash);
		}
		StartCoroutine(currentStickerPackArt.ReadyArt());
	}

	/// <summary>
	/// Pack types not listed here, such as FREE, play no stinger.
	/// </summary>
	private IEnumerator PlayPackSound(StickerPack.PackType type, float timeDelay)
	{
		yield return new WaitForSecondsRealtime(timeDelay);
		switch (type)
		{
		case StickerPack.PackType.REGULAR:
			WwiseEventManager.SendSFXEvent(STINGER_PACK_REGULAR, base.gameObject);
			break;
		case StickerPack.PackType.SPECIAL:
			WwiseEventManager.SendSFXEvent(STINGER_PACK_SPECIAL, base.gameObject);
			break;
		case StickerPack.PackType.MAGIC:
			WwiseEventManager.SendSFXEvent(STINGER_PACK_MAGIC, base.gameObject);
			break;
		case StickerPack.PackType.ULTRA:
			WwiseEventManager.SendSFXEvent(STINGER_PACK_ULTRA, base.gameObject);
			break;
		case StickerPack.PackType.FLOYD:
			WwiseEventManager.SendSFXEvent(STINGER_PACK_FLOYD, base.gameObject);
			break;
		}
	}

	/// <summary>
	/// Advances to the next pack and restarts its wait. It also clears the drag state and timer, so
	/// the new pack cannot open from an earlier drag.
	/// </summary>
	private void ShowNextPack()
	{
		currentPackIndex++;
		currentStickerPackArt = InstantiatePack(currentPackIndex);
		StartCoroutine(WaitForAnimation());
		UpdateCountText();
		openCommand = false;
		internalTimer = 0f;
		StartCoroutine(PlayPackSound(currentStickerPackArt.stickersPack.packType, 0f));
	}

	/// <summary>
	/// Returns the current art to the pool, then takes one of four paths: show the next pack; a
	/// quick exit for a single Floyd pack; a tutorial path that keeps this object and fires
	/// StickersCollected; or a full close that runs destroyCallback and destroys the screen.
	/// </summary>
	private IEnumerator NextPack()
	{
		if (!executingNextPack)
		{
			executingNextPack = true;
			Pool.Destroy(currentStickerPackArt.gameObject);
			if (currentPackIndex + 1 <= packs.Length - 1)
			{
				ShowNextPack();
				executingNextPack = false;
				yield break;
			}
			// This path skips destroyCallback, the wait for level-ups and PackScreenClose, and
			// uses a 0.6 s wait.
			if (packs != null && packs.Length == 1 && packs[0] is FloydStickerPack)
			{
				WwiseEventManager.SendSFXEvent(MUSIC_PACK_STOP, base.gameObject);
				WwiseEventManager.SendSFXEvent(RESUME_ALL, base.gameObject);
				WwiseSetSwitch.pauseCounter--;
				screenAnimator.SetTrigger(exit_triggerHash);
				albumAnimator.SetTrigger(exit_triggerHash);
				if (Singleton<UIWidgetMaker>.GetInstance() != null)
				{
					Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(active: false);
				}
				yield return new WaitForSecondsRealtime(0.6f);
				Singleton<PlayerExp>.GetInstance().EnableLevelUp(value: true);
				Singleton<TimeScaleHandler>.GetInstance().StartTime();
				Singleton<PlayerExp>.GetInstance().RestoreVisibility();
				Singleton<StoreButton>.GetInstance().Lock(locked: false);
				Pool.Destroy(base.gameObject);
				executingNextPack = false;
				yield break;
			}
			// In these tutorial states the screen object is left in place, and awesomeButton is
			// hidden at the end.
			if (Singleton<TutorialManager>.GetInstance() != null && (Singleton<TutorialManager>.GetInstance().GetState() == tutorialWaitingForStickersCollectedsHash || Singleton<TutorialManager>.GetInstance().GetState() == openBlobHash))
			{
				yield return new WaitForSecondsRealtime(1f);
				if (Singleton<UIWidgetMaker>.GetInstance() != null)
				{
					Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(active: false);
				}
				yield return new WaitForSecondsRealtime(1f);
				Singleton<PlayerExp>.GetInstance().EnableLevelUp(value: true);
				// Time restarts only after every pending level-up has finished playing.
				yield return StartCoroutine(WaitForLevelUp());
				Singleton<TimeScaleHandler>.GetInstance().StartTime();
				Singleton<PlayerExp>.GetInstance().RestoreVisibility();
				Singleton<StoreButton>.GetInstance().Lock(locked: false);
				Singleton<TutorialManager>.GetInstance().SetTrigger(tutorialStickersCollectedHash);
				awesomeButton.SetActive(value: false);
			}
			else
			{
				countText.SetActive(value: false);
				if (destroyCallback != null)
				{
					// Runs before the 1 s delay and the exit animations.
					destroyCallback();
				}
				yield return new WaitForSecondsRealtime(1f);
				WwiseEventManager.SendSFXEvent(MUSIC_PACK_STOP, base.gameObject);
				WwiseEventManager.SendSFXEvent(RESUME_ALL, base.gameObject);
				WwiseSetSwitch.pauseCounter--;
				screenAnimator.SetTrigger(exit_triggerHash);
				albumAnimator.SetTrigger(exit_triggerHash);
				if (Singleton<UIWidgetMaker>.GetInstance() != null)
				{
					Singleton<UIWidgetMaker>.GetInstance().SwitchUICamera(active: false);
				}
				yield return new WaitForSecondsRealtime(1f);
				Singleton<PlayerExp>.GetInstance().EnableLevelUp(value: true);
				yield return StartCoroutine(WaitForLevelUp());
				Singleton<TimeScaleHandler>.GetInstance().StartTime();
				Singleton<PlayerExp>.GetInstance().RestoreVisibility();
				Singleton<StoreButton>.GetInstance().Lock(locked: false);
				EventDispatcher.PackScreenClose();
				Pool.Destroy(base.gameObject);
			}
			executingNextPack = false;
		}
	}

	public void OpenCurrentPack()
	{
		// Does nothing with no art, an already opened pack, or while the open wait is still
		// running.
		if (!(currentStickerPackArt == null) && !currentStickerPackArt.opened && readyToOpenPacks)
		{
			readyToOpenPacks = false;
			if (leftDummy != null)
			{
				// The dummies slide aside as the live pack opens.
				leftDummy.animator.SetTrigger(move_left_trigger_hash);
			}
			if (rightDummy != null)
			{
				rightDummy.animator.SetTrigger(move_right_trigger_hash);
			}
			currentStickerPackArt.OpenPack();
			if ((bool)Singleton<LevelInfo>.GetInstance() && Singleton<LevelInfo>.GetInstance().InTutorial())
			{
				Singleton<TutorialManager>.GetInstance().SetTrigger(tutorialOpenHash);
			}
		}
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
		// Either axis is enough. With dragDistance 162, a horizontal move of 170 pixels counts. A
		// drag before openPackTimer has passed is ignored, but later drag events can still
		// succeed.
		if (Mathf.Abs(startDragPos.x - eventData.position.x) > dragDistance || Mathf.Abs(startDragPos.y - eventData.position.y) > dragDistance)
		{
			if (internalTimer > openPackTimer)
			{
				openCommand = true;
			}
		}
	}

	/// <summary>
	/// While XPManager reports a level-up, yields one frame and then waits as long as PlayerExp is
	/// leveling or ready to level. It then checks again.
	/// </summary>
	private IEnumerator WaitForLevelUp()
	{
		while (Singleton<XPManager>.GetInstance().HaveLevelup())
		{
			yield return null;
			while (Singleton<PlayerExp>.GetInstance().Leveling || Singleton<PlayerExp>.GetInstance().ReadyToLvlUp())
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Takes a pooled flare, parents it to the screen, tints its Image, and runs the alpha and
	/// scale tweens over the same duration.
	/// </summary>
	private void SpawnFlareFx(FlareSettings flareSettings, Vector3 position)
	{
		GameObject gameObject = Pool.Instantiate(flareSettings.flarePrefab, position, Quaternion.identity);
		gameObject.transform.SetParent(base.transform, worldPositionStays: true);
		// Replaces the spawn position with the prefab's own stored position, taken in local space.
		gameObject.transform.localPosition = flareSettings.flarePrefab.transform.position;
		gameObject.GetComponent<Image>().color = flareSettings.color;
		TweenUIGraphicAlpha component = gameObject.GetComponent<TweenUIGraphicAlpha>();
		component.duration = flareSettings.duration;
		component.Play();
		TweenScale component2 = gameObject.GetComponent<TweenScale>();
		component2.to = flareSettings.finalScale;
		component2.duration = flareSettings.duration;
		component2.Play();
	}
}
