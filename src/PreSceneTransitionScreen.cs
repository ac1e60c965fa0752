/*
 * Pre-transition screen that publishes its GameObject through a static property while it exists.
 * Init starts the loading music event, and AnimationReady runs the stored callback.
 */
using System;
using UnityEngine;
public class PreSceneTransitionScreen : MonoBehaviour
{
	private Action callback;

	private const string LOADING_TRANSITION_EVENT = "loading_transition";

	public static GameObject PreTransitionScreenGO
	{
		get;
		private set;
	}

	private void Awake()
	{
		PreTransitionScreenGO = base.gameObject;
	}

	private void OnDestroy()
	{
		PreTransitionScreenGO = null;
	}

	public void Init(Action callback)
	{
		this.callback = callback;
		WwiseEventManager.SendMusicEvent(LOADING_TRANSITION_EVENT);
	}

	public void AnimationReady()
	{
		if (callback != null)
		{
			callback();
		}
	}
}
