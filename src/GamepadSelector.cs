/*
 * Lets a gamepad or keyboard steer the FloydSelector on the same object: it takes focus on start,
 * turns left and right moves into one-slot scroll targets, and leaves other directions to normal
 * Selectable navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TaldeDex;

[RequireComponent(typeof(FloydSelector))]
public class GamepadSelector : Selectable
{
    private FloydSelector selector;

    protected override void Awake()
    {
        if (Application.isPlaying)
        {
            selector = GetComponent<FloydSelector>();
        }

        base.Awake();
    }

    protected override void Start()
    {
        if (Application.isPlaying)
        {
            Select();
        }

        base.Start();
    }

    public override void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right)
        {
            // Right passes -1 and left passes 1.
            selector.SetFallToRelative(eventData.moveDir == MoveDirection.Right ? -1 : 1);
        }
        else
        {
            base.OnMove(eventData);
        }
    }
}
