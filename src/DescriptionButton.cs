/*
 * Reports a press as a click only when pointer-up lands within maxDragDistanceForClick screen
 * pixels of pointer-down, and then calls pressedButton. The empty drag handlers make this object
 * receive drag events itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DescriptionButton : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField] float maxDragDistanceForClick;

	public delegate void PressedButton();
	public PressedButton pressedButton;

	Vector2 initialPoint;
	Vector2 currentPoint;
	void Awake()
	{

	}

	public void OnPointerDown(PointerEventData eventData)
	{
		initialPoint = eventData.position;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		currentPoint = eventData.position;
		// With a threshold of 20, a release 15 pixels away fires; one 25 pixels away does not.
		if (pressedButton != null && Vector2.Distance(initialPoint, currentPoint) < maxDragDistanceForClick)
		{
			pressedButton();
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{}

	public void OnEndDrag(PointerEventData eventData)
	{}

	public void OnDrag(PointerEventData eventData)
	{}
}
