/*
 * A pooled popup that shows localized text next to a world point, with one of eight arrow pivots
 * switched on, and that either closes or passes a tap on to what lies beneath it. Initialize
 * places and fills the bubble. The pool hooks play the entry animation, send the open sound and
 * reset all per-use state when the bubble returns to the pool. A click raycasts the shared UI
 * canvas. If another bubble-opening element is found, and it is neither the caller nor inside the
 * caller, the click is forwarded to it and the bubble goes at once; otherwise the exit animation
 * starts. Drag events go to the shared DescriptionsInputHandler, and a close requested mid-drag is
 * held until OnEndDrag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TaldeDex;

public class DescriptionBubble : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IPointerDownHandler, IPoolable
{
	/// <summary>
	/// Sound event names sent through WwiseEventManager when the bubble opens and closes.
	/// </summary>
	private const string UI_DESCRIPTIONBUBBLE_OPEN = "ui_descriptionbubble_open";
	private const string UI_DESCRIPTIONBUBBLE_CLOSE = "ui_descriptionbubble_close";

	[SerializeField] protected RectTransform bubbleGroup;
	/// <summary>
	/// Indexed by the DescBubbleArrowPosition ordinal, so the entries must follow the enum order
	/// Down through upLeft, and there must be eight of them or Initialize throws.
	/// </summary>
	[SerializeField] protected Transform[] arrowPositionPivots;
	[SerializeField] protected Text description;

	/// <summary>
	/// Text whose raycastTarget lets the bubble catch taps; it is switched off during a click and
	/// switched back on only in PoolOnDestroy.
	/// </summary>
	[SerializeField] private Text raycast;
	[SerializeField] private Animator animator;

	/// <summary>
	/// Object that opened the bubble; a tap on it or on any of its descendants closes the bubble
	/// instead of forwarding the tap.
	/// </summary>
	protected GameObject caller;
	protected PointerEventData tapData;
	protected bool processingClick;
	protected bool dragging;
	protected bool waitingForDestroy;

	/// <summary>
	/// While true, Destroy defers removal during a drag; PoolOnDestroy sets it back to true for
	/// each reuse.
	/// </summary>
	protected bool dontDestroyDuringDrag = true;

	protected II18NSupport localizer;

	private DescriptionsInputHandler descriptionInputHandler;

	/// <summary>
	/// Animator hashes computed once per instance; exitHash is used as a trigger, and entryHash as
	/// a state to play.
	/// </summary>
	private int exitHash = Animator.StringToHash("Exit");
	private int entryHash = Animator.StringToHash("Entry");


	/// <summary>
	/// Direction where the arrow should be pointing to. 
	/// Name effectively means the direction the arrow will be indicating in relation to the center of the screen.
	/// Example: 
	/// If the description bubble was placed at the Bottom part of the screen, the arrow will be indicating the start of the screen, so the ArrowPosition will be "Up".
	/// If it was placed at the top right corner of the screen, we need the arrow to point left or down right
	/// In same cases we need the arrow to be between two positions.
	/// </summary>
	public enum DescBubbleArrowPosition { Down, DownRight, DownLeft, Right, Left, Up, UpRight, upLeft };

	/// <summary>
	/// Needs the bubble's parent set first, because the world point is converted into that parent's
	/// space. For example, Down with a local origin of (100, 50) ends at (100, 350), which keeps
	/// the arrow tip on the point.
	/// </summary>
	public virtual void Initialize(GameObject originalCaller, Vector3 origin, Vector3 offset, DescBubbleArrowPosition arrowPosition, string descTag)
	{
		origin = origin+offset;
		caller = originalCaller;
		description.text = localizer.LocalizeString(descTag);

		// This pivot stays active until PoolOnDestroy turns every pivot off.
		arrowPositionPivots[(int)arrowPosition].gameObject.SetActive(true);

		bubbleGroup.localPosition = gameObject.transform.parent.InverseTransformPoint(origin);

		// Moves the bubble body away from the point, opposite to the arrow direction: 300
		// vertically, 180 sideways for diagonals and 450 for pure left or right.
		switch (arrowPosition)
		{
			case DescBubbleArrowPosition.Down:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, 300f, 0f);
				break;
			case DescBubbleArrowPosition.DownRight:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-180f, 300f, 0f);
				break;
			case DescBubbleArrowPosition.DownLeft:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(180, 300f, 0f);
				break;
			case DescBubbleArrowPosition.Right:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-450f, 0f, 0f);
				break;
			case DescBubbleArrowPosition.Left:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(450f, 0f, 0f);
				break;
			case DescBubbleArrowPosition.Up:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(0f, -300f, 0f);
				break;
			case DescBubbleArrowPosition.UpRight:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(-180f, -300f, 0f);
				break;
			case DescBubbleArrowPosition.upLeft:
				bubbleGroup.localPosition = bubbleGroup.localPosition + new Vector3(180, -300f, 0f);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unity runs Awake once per object, so a pooled bubble keeps these cached references across
	/// reuses.
	/// </summary>
	void Awake()
	{
		localizer = Services.GetInstance().GetI18NSupport();
		descriptionInputHandler = Singleton<DescriptionsInputHandler>.GetInstance();
	}

	/// <summary>
	/// Restarts from the entry state so a reused bubble doesn't keep its previous exit pose.
	/// </summary>
	public void PoolAwake(bool firstTime)
	{
		animator.Play(entryHash);
	}

	public void PoolStart(bool firstTime)
	{
		WwiseEventManager.SendSFXEvent(UI_DESCRIPTIONBUBBLE_OPEN, gameObject, false);
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		caller = null;
		processingClick = false;
		dragging = false;
		waitingForDestroy = false;
		dontDestroyDuringDrag = true;
		
		raycast.raycastTarget = true;
		
		tapData = null;

		for (int i = 0;i < arrowPositionPivots.Length; i++)
			arrowPositionPivots[i].gameObject.SetActive(false);
	}

	/// <summary>
	/// Walks the hits front to back looking for something that opens a description, and stops at
	/// the first hit that is neither a handler nor tagged DispBubbles.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		// Ignores re-entrant clicks and any tap after a deferred close.
		if (processingClick || waitingForDestroy)
			return;

		processingClick = true;
        
		// Without this, the raycast below would hit the bubble itself rather than what sits under
		// it.
		raycast.raycastTarget = false;

		tapData = eventData;

		var widget = Singleton<UIWidgetMaker>.GetInstance();
		List<RaycastResult> hits = new List<RaycastResult>();
		widget.GetComponent<GraphicRaycaster>().Raycast(eventData, hits);

		GameObject handler = null;

		foreach (RaycastResult hit in hits)
		{
			GameObject tapped = hit.gameObject;


			// Climbs toward the root until an object accepts pointer clicks; the top-level object
			// is kept without being tested.
			for (; tapped != null; )
			{
				if (tapped.transform.parent == null)
					break;

				if (ExecuteEvents.CanHandleEvent<IPointerClickHandler>(tapped))
					break;

				tapped = tapped.transform.parent.gameObject;
			}

			if (tapped != null)
			{
				// Either component marks an element that opens its own bubble when clicked.
				DisplayDescriptionBubble ddb = tapped.GetComponent<DisplayDescriptionBubble>();
				DisplayStickerDescBubble dsdb = tapped.GetComponent<DisplayStickerDescBubble>();
				if(ddb != null || dsdb != null)
				{
					handler = tapped;
					break;
				}
			}

			if(tapped != null && handler == null)
			{
				// An input handler may own the tapped area; it is asked which clickable element is
				// under the pointer.
				DescriptionsInputHandler dih = tapped.GetComponent<DescriptionsInputHandler>();
				if(dih != null)
				{
					ClickableForDescription scf = dih.GetClickableForDescription(eventData);
					if(scf != null)
					{
						handler = scf.gameObject;
					}
				}
			}



			//if you reached this point and the GameObject is not a DispBubble the click is not valid
			if (handler == null && hit.gameObject.tag != "DispBubbles")
				break;
		}

		// Forwarding to the caller again would reopen the same bubble, so those taps fall through
		// to closing.
		if (handler != null && handler != caller  && !IsParent(caller, handler))
		{
			HandleEvent(handler, eventData);
			// Skips the exit animation, because the forwarded click opens a new bubble.
			Destroy();
		}
		else
		{
			WwiseEventManager.SendSFXEvent(UI_DESCRIPTIONBUBBLE_CLOSE, gameObject, false);
			// The bubble is not removed here; ExitAnimationEnded does that.
			animator.SetTrigger(exitHash);
		}

		processingClick = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(descriptionInputHandler!=null)
			((IPointerDownHandler)descriptionInputHandler).OnPointerDown(eventData);
	}

	/// <summary>
	/// Setting dragging makes a later Destroy wait until OnEndDrag.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
		
		if (descriptionInputHandler != null)
			Singleton<DescriptionsInputHandler>.GetInstance().FowardOnBeginDragEvent(eventData);
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		if (descriptionInputHandler != null)
			Singleton<DescriptionsInputHandler>.GetInstance().ForwardOnInitializePotentialDragEvent(eventData);
	}

	/// <summary>
	/// Triggers the exit animation on every drag frame, so the bubble fades while the drag is
	/// passed through to scroll.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
		if (descriptionInputHandler != null)
			Singleton<DescriptionsInputHandler>.GetInstance().ForwardOnDragEvent(eventData);

		animator.SetTrigger(exitHash);
	}

	/// <summary>
	/// Completes a close that was requested during the drag.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if(waitingForDestroy)
			Pool.Destroy(gameObject);

		dragging = false;

		if (descriptionInputHandler != null)
			Singleton<DescriptionsInputHandler>.GetInstance().ForwardOnEndDragEvent(eventData);
	}

	public void ExitAnimationEnded()
	{
		Destroy();
	}

	void HandleEvent(GameObject handler, PointerEventData eventData)
	{
		// Delivers the tap as if it were made on handler directly.
		ExecuteEvents.Execute<IPointerClickHandler>(handler, eventData, ExecuteEvents.pointerClickHandler);
	}


	public void Close()
	{
		Destroy();
	}

	void Destroy()
	{
		//If the user started dragging the bubble, we dont destroy it immediatly. We need to wait for the drag to complete to prevent errors
		if(dontDestroyDuringDrag && dragging)
			waitingForDestroy = true;
		else
			Pool.Destroy(gameObject);
	}

	/// <summary>
	/// Starts from the child's parent, so an object is never its own parent; caller A with
	/// grandchild C returns true after two steps.
	/// </summary>
	bool IsParent(GameObject potentialParent, GameObject potentialChild)
	{
		Transform parent = potentialChild.transform.parent;
		while (parent != null)
		{
			if (parent == potentialParent.transform)
				return true;

			parent = parent.parent;
		}

		return false;
	}
}
