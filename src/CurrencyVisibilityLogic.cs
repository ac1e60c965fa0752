/*
 * Shows and hides the currency display through its Animator's Show and Hide triggers in response
 * to game events. It hides when the ball dies and during rewinds, and it shows on replay and after
 * rewinds. Between the ball dying and the next replay, opening the missions blister shows it and
 * closing the blister hides it again.
 */
using UnityEngine;

public class CurrencyVisibilityLogic : MonoBehaviour 
{
	[SerializeField] private Animator animator;
	/// <summary>
	/// Set after the ball is killed and cleared on replay; missions blister events are ignored
	/// outside that window.
	/// </summary>
	private bool inLevelTransition = false;

	private void Start()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}

		EventDispatcher.onShowingMissionsBlister += OnShowingMissionsBlister;
		EventDispatcher.onClosedMissionsBlister += OnClosedMissionsBlister;
		EventDispatcher.onEndBallKilled += OnEndBallKilled;
		EventDispatcher.onStartReplay += OnStartReplay;
		EventDispatcher.onStartRewind += OnStartRewind;
		EventDispatcher.onEndRewind += OnEndRewind;
	}
	
	private void OnShowingMissionsBlister()
	{
		if(animator != null && inLevelTransition)
		{
			// Clearing the opposite trigger first keeps a still-pending one from firing after this
			// one.
			animator.ResetTrigger("Hide");
			animator.SetTrigger("Show");
		}
	}
	
	private void OnClosedMissionsBlister()
	{
		if(animator != null && inLevelTransition)
		{
			animator.ResetTrigger("Show");
			animator.SetTrigger("Hide");
		}
	}
	
	private void OnEndBallKilled()
	{
		if(animator != null)
		{
			inLevelTransition = true;

			animator.ResetTrigger("Show");
			animator.SetTrigger("Hide");
		}
	}
	
	private void OnStartReplay()
	{
		if(animator != null)
		{
			inLevelTransition = false;

			animator.ResetTrigger("Hide");
			animator.SetTrigger("Show");
		}
	}
	
	private void OnStartRewind()
	{
		if(animator != null)
		{
			animator.ResetTrigger("Show");
			animator.SetTrigger("Hide");
		}
	}
	
	private void OnEndRewind()
	{
		if(animator != null)
		{
			animator.ResetTrigger("Hide");
			animator.SetTrigger("Show");
		}
	}
	
	private void OnDestroy()
	{
		EventDispatcher.onShowingMissionsBlister -= OnShowingMissionsBlister;
		EventDispatcher.onClosedMissionsBlister -= OnClosedMissionsBlister;
		EventDispatcher.onEndBallKilled -= OnEndBallKilled;
		EventDispatcher.onStartReplay -= OnStartReplay;
		EventDispatcher.onStartRewind -= OnStartRewind;
		EventDispatcher.onEndRewind -= OnEndRewind;
	}
}
