/*
 * On entering its state, asks the animator object's AkAnimationEvent, when present, to trigger the
 * main-state music.
 */
using UnityEngine;

public class MainMenuMusicStateBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var animationEvent = animator.GetComponent<AkAnimationEvent>();
        if (animationEvent != null)
        {
            animationEvent.TriggerMusicEvent((int)AkAnimationEvent.MusicType.MAINSTATE);
        }
    }
}
