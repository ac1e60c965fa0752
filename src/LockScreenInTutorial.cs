/*
 * An animator state behaviour that locks or unlocks the screen through the UIWidgetMaker singleton
 * when its state is entered and again when it is left. Each side is chosen on its own in the
 * inspector, and None leaves the screen as it is.
 */
using UnityEngine;

public class LockScreenInTutorial : StateMachineBehaviour
{
    public enum LockAction
    {
        Lock,
        Unlock,
        None
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public LockAction onEnter = LockAction.None;
    public LockAction onExit = LockAction.None;
    /// <summary>
    /// Used by both the enter and the exit calls, so a state that locks on enter and unlocks on
    /// exit passes the same order both times.
    /// </summary>
    public UIWidgetMaker.Order lockOrder = UIWidgetMaker.Order.Last;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (onEnter)
        {
            case LockAction.Lock:
                Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, lockOrder);
                break;
            case LockAction.Unlock:
                Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, lockOrder);
                break;
            default: 
                break;
        }
        base.OnStateExit(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (onExit)
        {
            case LockAction.Lock:
                Singleton<UIWidgetMaker>.GetInstance().LockScreen(true, lockOrder);
                break;
            case LockAction.Unlock:
                Singleton<UIWidgetMaker>.GetInstance().LockScreen(false, lockOrder);
                break;
            default: 
                break;
        }

        base.OnStateExit (animator, stateInfo, layerIndex);
    }
}
