/*
 * Starts each reused pooled object on a randomly chosen animator state. The state names are hashed
 * once in Awake, so PoolAwake only indexes the hash array.
 */
using UnityEngine;
using System;

public class AnimatorRandomizer : MonoBehaviour, IPoolable {
    public string[] animationsNames;
    private int[] animatorHashes;
    private Animator animator;

    void Awake() {
        animator = GetComponentInChildren<Animator>();
        animatorHashes = new int[animationsNames.Length];
        for (int i = 0; i < animationsNames.Length; i++) {
            animatorHashes[i] = Animator.StringToHash(animationsNames[i]);
        }
    }

    public void PoolAwake(bool firstTime) {
        // The integer Random.Range excludes its maximum, so with three names the index is 0, 1 or
        // 2.
        animator.Play(animatorHashes[UnityEngine.Random.Range(0, animationsNames.Length)]);
    }

    public void PoolStart(bool firstTime) {
    }

    public void PoolOnDestroy(bool realDestroy) {

    }

}
