/*
 * Shows the tutorial overlay: a character panel that slides in, a localized dialog, named extra
 * objects, and a darkening background mask that frames one registered UI element. Animator states
 * call Open and Close, and Update derives visibility from the opened and paused flags, so a pause
 * hides the overlay without forgetting that it was open. UI elements register under a UiObjects
 * key, and while the overlay is visible the mask is moved onto the focused element in every
 * LateUpdate. Clicks send the TutoScreenClick trigger to the tutorial manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialScreen : Singleton<TutorialScreen>, IPointerClickHandler, IEventSystemHandler
{
	public enum UiObjects
	{
		None = 0,
		SelectFloydInMain = 1,
		PresentFloydInGame = 2,
		PastFloydInGame = 3,
		GameTimer = 4,
		GoalAreaInGame = 5,
		ProgressToBossInLvlTrans = 6,
		SelectFloydInContinue = 7,
		PowerShootBar = 8,
		ClaimButton = 9,
		FreePacks = 10,
		MissionsButton = 11,
		ClaimMissionEasy = 12,
		ClaimMissionMedium = 13,
		StoreButton = 14,
		StickersTab = 15,
		StackOMatickButton = 16,
		BossBeaten = 17,
		BossBeatenPopup = 18,
		PlayerXp = 19,
		LastPastedSticker = 20,
		BackButton = 21,
		WakeUpFloydButton = 22,
		SelectFloydButton = 23,
		ShareReplayButton = 24,
		AlbumMainMenuButton = 25,
		UpgradeStatsButton = 26,
		DamageStatButton = 27,
		FirerateStatButton = 28
	}

	private static int tutoScreenClickHash = Animator.StringToHash("TutoScreenClick");

	[SerializeField]
	private CanadianMovement canadianMovement;

	[SerializeField]
	private Animator canadianAnimator;

	[SerializeField]
	private RectTransform canadianParent;

	[SerializeField]
	private GameObject dialogRoot;

	[SerializeField]
	private CanadianDialogController canadianDialog;

	[SerializeField]
	private Image mask;

	[SerializeField]
	private Transform additionalObjectsRoot;

	private TaldeDex.II18NSupport l10n;

	private CanvasGroup myCanvasGroup;

	private CanvasGroup maskCanvasGroup;

	private Graphic myGraphic;

	private RectTransform maskRt;

	private RectTransform focusObjectRT;

	/// <summary>
	/// The key is kept alongside its resolved RectTransform so LateUpdate can retry the lookup when
	/// the element registers after Open.
	/// </summary>
	private UiObjects focusObject;

	private bool opened;

	private bool paused;

	private bool canvasBackgroundEnabled;

	private List<GameObject> additionalObjects = new List<GameObject>();

	private List<GameObject> additionalObjectsPreviousState = new List<GameObject>();

	private float canvasBackgroundIntensity = 1f;

	private Dictionary<UiObjects, RectTransform> registeredUiObjects = new Dictionary<UiObjects, RectTransform>();

	protected override void Awake()
	{
		myCanvasGroup = GetComponent<CanvasGroup>();
		myGraphic = GetComponent<Graphic>();
		// The mask is activated so its components can be fetched; from then on it is hidden
		// through its alpha.
		mask.gameObject.SetActive(true);
		maskCanvasGroup = mask.GetComponent<CanvasGroup>();
		maskRt = mask.GetComponent<RectTransform>();
		base.Awake();
	}

	private void Start()
	{
		l10n = TaldeDex.Services.GetInstance().GetI18NSupport();
		Close();
		EventDispatcher.onOpenPause += OnOpenPause;
		EventDispatcher.onClosePause += OnClosePause;
	}

	/// <summary>
	/// Runs every frame and is also called right after any flag change, so the overlay updates at
	/// once. The overlay is visible only when it is opened and not paused, and the background alpha
	/// is the configured intensity or 0.
	/// </summary>
	private void Update()
	{
		bool visible = opened && !paused;
		myCanvasGroup.alpha = ((!visible) ? 0f : 1f);
		myCanvasGroup.blocksRaycasts = visible;
		maskCanvasGroup.alpha = ((!canvasBackgroundEnabled) ? 0f : canvasBackgroundIntensity);
	}

	/// <summary>
	/// The mask follows its target only while both the overlay and the mask are visible; a focus
	/// element that was missing at Open is looked up again each frame until it registers.
	/// </summary>
	private void LateUpdate()
	{
		if (myCanvasGroup.alpha > 0f && maskCanvasGroup.alpha > 0f)
		{
			if (focusObjectRT != null)
			{
				UpdateBackgroundMaskPosition(focusObjectRT);
			}
			else
			{
				focusObjectRT = GetUiObject(focusObject);
			}
		}
		UpdateCanadianScale();
	}

	protected override void OnDestroy()
	{
		EventDispatcher.onOpenPause -= OnOpenPause;
		EventDispatcher.onClosePause -= OnClosePause;
		base.OnDestroy();
	}

	private void OnOpenPause()
	{
		paused = true;
		Update();
	}

	private void OnClosePause()
	{
		paused = false;
		Update();
	}

	public void Open(TutorialScreenData data)
	{
		ConfigureCanadian(data);
		ConfigureDialog(data.description);
		ConfigureAdditionalObjects(data.additionalObjects);
		ConfigureBackground(data.focusUiObject, data.visibleBackground, data.alphaBackground, data.blockRaycastsBackground, data.blockRaycasts);
		opened = true;
		Update();
	}

	public void Close()
	{
		canvasBackgroundEnabled = false;
		opened = false;
		Update();
	}

	public bool IsOpened()
	{
		return opened;
	}

	/// <summary>
	/// Each click does one thing, in order: finish the character's slide, or else finish the dialog
	/// text, or else advance the tutorial. If the slide and the text are both unfinished, it takes
	/// three clicks to send the trigger.
	/// </summary>
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (canadianParent.gameObject.activeSelf && !canadianMovement.IsCompleted())
		{
			canadianMovement.ForceFinaPos();
		}
		else if (dialogRoot.activeSelf && !canadianDialog.IsCompleted())
		{
			canadianDialog.FoceComplete();
		}
		else
		{
			Singleton<TutorialManager>.GetInstance().SetTrigger(tutoScreenClickHash);
		}
	}

	private void ConfigureCanadian(TutorialScreenData data)
	{
		canadianParent.gameObject.SetActive(data.visibleCanadian);
		canadianMovement.Enter(data.canadianIniPos, data.canadianEndPos, data.canadianMovCurve, data.canadianMovTime);
		if (!string.IsNullOrEmpty(data.canadianAnimationState))
		{
			canadianAnimator.Play(data.canadianAnimationState);
		}
		UpdateCanadianScale();
	}

	/// <summary>
	/// If localization is not yet available, as when Open runs before Start, the dialog is left
	/// untouched. The root shows whenever an id is given, but the dialog closes if that id
	/// localizes to empty text.
	/// </summary>
	private void ConfigureDialog(string text_id)
	{
		if (l10n == null)
		{
			TaldeDex.Log.e("Error loading L10N table for the TutorialScreen", new object[0]);
			return;
		}
		string text = null;
		dialogRoot.SetActive(!string.IsNullOrEmpty(text_id));
		if (text_id != null)
		{
			text = l10n.LocalizeString(text_id);
		}
		if (string.IsNullOrEmpty(text))
		{
			canadianDialog.Close();
		}
		else
		{
			canadianDialog.Open(text);
		}
	}

	/// <summary>
	/// Example: with {A, B} shown before and the names {B, C}, B and C are activated and listed
	/// while A is deactivated. Names that Find cannot resolve under the root are skipped.
	/// </summary>
	private void ConfigureAdditionalObjects(string[] objectNames)
	{
		additionalObjectsPreviousState.Clear();
		additionalObjectsPreviousState.AddRange(additionalObjects);
		additionalObjects.Clear();
		if (objectNames != null && objectNames.Length > 0)
		{
			for (int i = 0; i < objectNames.Length; i++)
			{
				Transform transform = additionalObjectsRoot.Find(objectNames[i]);
				if (transform != null)
				{
					transform.gameObject.SetActive(true);
					additionalObjects.Add(transform.gameObject);
				}
			}
		}
		foreach (GameObject previousObject in additionalObjectsPreviousState)
		{
			if (!additionalObjects.Contains(previousObject.gameObject))
			{
				previousObject.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The mask's raycast blocking is applied here, but its alpha only takes effect on the next
	/// Update; raycastTarget controls whether this object's graphic can receive the clicks handled
	/// by OnPointerClick.
	/// </summary>
	private void ConfigureBackground(UiObjects focusObject, bool visibleBackground, float alphaBack, bool blockRaycastsBackground, bool blockRaycasts)
	{
		this.focusObject = focusObject;
		focusObjectRT = GetUiObject(focusObject);
		UpdateBackgroundMaskPosition(focusObjectRT);
		canvasBackgroundEnabled = visibleBackground;
		canvasBackgroundIntensity = alphaBack;
		maskCanvasGroup.blocksRaycasts = blockRaycastsBackground;
		myGraphic.raycastTarget = blockRaycasts;
	}

	private void UpdateBackgroundMaskPosition(RectTransform followRt)
	{
		if (followRt == null)
		{
			maskRt.sizeDelta = Vector2.zero;
			maskRt.localPosition = Vector3.zero;
		}
		else
		{
			maskRt.sizeDelta = new Vector2(followRt.rect.width, followRt.rect.height);
			maskRt.position = followRt.position;
		}
	}

	/// <summary>
	/// With the UI camera enabled, the panel takes its depth and uniform scale from UIWidgetMaker;
	/// otherwise it sits at depth 0 with unit scale. Nothing changes while the panel is hidden.
	/// </summary>
	private void UpdateCanadianScale()
	{
		if (!canadianParent.gameObject.activeSelf)
		{
			return;
		}
		if (Singleton<UIWidgetMaker>.GetInstance().IsUICameraEnabled())
		{
			canadianParent.anchoredPosition3D = new Vector3(canadianParent.anchoredPosition3D.x, canadianParent.anchoredPosition3D.y, Singleton<UIWidgetMaker>.GetInstance().UI_Z_POS);
			canadianParent.localScale = new Vector3(Singleton<UIWidgetMaker>.GetInstance().UI_SCALE, Singleton<UIWidgetMaker>.GetInstance().UI_SCALE, Singleton<UIWidgetMaker>.GetInstance().UI_SCALE);
		}
		else
		{
			canadianParent.anchoredPosition3D = new Vector3(canadianParent.anchoredPosition3D.x, canadianParent.anchoredPosition3D.y, 0f);
			canadianParent.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Hides both the current and the previous objects but keeps both lists, so the next Open still
	/// compares against them.
	/// </summary>
	public void ResetAdditionalObjects()
	{
		foreach (GameObject additionalObject in additionalObjects)
		{
			additionalObject.gameObject.SetActive(false);
		}
		foreach (GameObject previousObject in additionalObjectsPreviousState)
		{
			previousObject.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A new registration under an existing key replaces the old one; None is never stored.
	/// </summary>
	public void RegisterUiObject(UiObjects objKey, RectTransform obj)
	{
		if (objKey != 0)
		{
			if (registeredUiObjects.ContainsKey(objKey))
			{
				registeredUiObjects.Remove(objKey);
			}
			registeredUiObjects.Add(objKey, obj);
		}
	}

	/// <summary>
	/// The entry is removed only if it holds the caller's object, so when an older element goes
	/// away after a newer one took its key, the newer registration stays.
	/// </summary>
	public void UnregisterUiObject(UiObjects objKey, RectTransform obj)
	{
		if (objKey != 0 && registeredUiObjects.ContainsKey(objKey) && registeredUiObjects[objKey] == obj)
		{
			registeredUiObjects.Remove(objKey);
		}
	}

	private RectTransform GetUiObject(UiObjects objKey)
	{
		if (objKey == UiObjects.None)
		{
			return null;
		}
		if (registeredUiObjects.ContainsKey(objKey))
		{
			return registeredUiObjects[objKey];
		}
		return null;
	}
}
