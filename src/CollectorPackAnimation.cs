/*
 * Plays a collector pack's enter, exit and open animations. Awake caches the Animators of the
 * object and of its vortex, explosion and effect children, along with the hashes, so it must run
 * before any Play call. Opening fires "open" on the three child Animators and fades every glow
 * image to transparent. It then deactivates the vortex after waitTime real-time seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CollectorPackAnimation : MonoBehaviour 
{
    [SerializeField] private GameObject vortexObject;
    [SerializeField] private GameObject xplodeObject;
    [SerializeField] private GameObject fxObject;

    [SerializeField] private float waitTime;

    [SerializeField] private Image[] glows;
    [SerializeField] private float glowLerpDuration = 1f;
    
    private Animator parentAnimator;
    private Animator vortexAnimator;
    private Animator xplodeAnimator;
    private Animator fxAnimator;

    private int exitHash;
    private int enterHash;
    private int openHash;

    private void Awake()
    {
        parentAnimator = GetComponent<Animator>();

        vortexAnimator = vortexObject.GetComponent<Animator>();
        xplodeAnimator = xplodeObject.GetComponent<Animator>();
        fxAnimator = fxObject.GetComponent<Animator>();

        exitHash = Animator.StringToHash("exit");
        enterHash = Animator.StringToHash("enter");
        openHash = Animator.StringToHash("open");
    }

    public void PlayOpen()
    {
        // Used as a trigger here, while "enter" and "exit" are played directly as states on the
        // object's own Animator.
        fxAnimator.SetTrigger(openHash);
        xplodeAnimator.SetTrigger(openHash);
        vortexAnimator.SetTrigger(openHash);
        LerpGlow();
        StartCoroutine(StartAnimationCycle());
    }

    public void PlayEnter()
    {
        parentAnimator.Play(enterHash);
    }

    public void PlayExit()
    {     
        parentAnimator.Play(exitHash); 
    }

    public void LerpGlow()
    {
        for(int i = 0; i < glows.Length; i++)
        {
            // The third argument ignores timeScale, so the fade runs even while the game is
            // paused.
            glows[i].CrossFadeAlpha(0f, glowLerpDuration, true);
        }
    }

    IEnumerator StartAnimationCycle()
    {
        yield return new WaitForSecondsRealtime(waitTime);

        vortexObject.SetActive(false);
    }
}
