/*
 * Trigger volume that drives the scene's MoveTutorial hint. When the live player avatar enters,
 * the hint for this trigger's type is switched on, and leaving or dying switches it off. Movement
 * types also listen for the matching move event and report the first completion to MoveTutorial.
 * On reuse from the pool, PoolStart clears the completion flag and reruns Start; PoolOnDestroy
 * runs the same unsubscription as OnDestroy.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour, IPoolable
{
    private bool activated;
    private bool completed;

    MoveTutorial _moveTutorialHand;
    /// <summary>
    /// Found lazily and cached; while none exists, the scene is searched again on each access.
    /// </summary>
    MoveTutorial moveTutorialHand
    {
        get
        {
            if( _moveTutorialHand == null )
            {
                _moveTutorialHand = GameObject.FindObjectOfType<MoveTutorial>();
            }
            return _moveTutorialHand;
        }
    }

    public enum TutorialTriggerTypes {
        Hide,
        MoveForward,
        MoveBack,
        MoveLeft,
        MoveRight,
        Shoot
    }

    public TutorialTriggerTypes tutorialTriggerType;

	// Use this for initialization
	void Start () {
        // Hide and Shoot subscribe to no move event, so OnCompletedMove never runs for them.
        EventDispatcher.onPlayerDie += OnPlayerDie;
        switch (tutorialTriggerType) {
            case TutorialTriggerTypes.MoveForward:
                EventDispatcher.onPlayerMoveForward += OnCompletedMove;
                break;
            case TutorialTriggerTypes.MoveBack:
                EventDispatcher.onPlayerMoveBack += OnCompletedMove;
                break;
            case TutorialTriggerTypes.MoveLeft:
                EventDispatcher.onPlayerMoveLeft += OnCompletedMove;
                break;
            case TutorialTriggerTypes.MoveRight:
                EventDispatcher.onPlayerMoveRight += OnCompletedMove;
                break;
        }
	}

    void OnDestroy()
    {
        // Removes the handler from all four move events whatever the type; removing a handler that
        // was never added does nothing.
        EventDispatcher.onPlayerDie -= OnPlayerDie;

        EventDispatcher.onPlayerMoveForward -= OnCompletedMove;
        EventDispatcher.onPlayerMoveBack -= OnCompletedMove;
        EventDispatcher.onPlayerMoveLeft -= OnCompletedMove;
        EventDispatcher.onPlayerMoveRight -= OnCompletedMove;
    }
	
    void OnTriggerEnter (Collider avColl) {
        if (activated)
            return;

        Avatar avatar = avColl.GetComponent<Avatar>();
        if (avatar != null && avatar == avatar.isPlayerControlled && avatar.isAlive)
        {
            Activate();
        }
    }

    void OnTriggerExit (Collider avColl) {
        if (!activated)
            return;

        Avatar avatar = avColl.GetComponent<Avatar>();
        if (avatar != null && avatar == avatar.isPlayerControlled && avatar.isAlive)
        {
            Deactivate();
        }
    }

    /// <summary>
    /// The guard makes UpdateTutorial run only on an actual change of state; Deactivate has the
    /// same guard.
    /// </summary>
    void Activate()
    {
        if(!activated)
        {
            activated = true;
            UpdateTutorial();
        }
    }

    void Deactivate()
    {
        if(activated)
        {
            activated = false;
            UpdateTutorial();
        }
    }

    /// <summary>
    /// Death switches the hint off as if the avatar had left the trigger.
    /// </summary>
    void OnPlayerDie()
    {
        Deactivate();
    }

    /// <summary>
    /// Passes the new activated state to the MoveTutorial method for this type; the Hide type calls
    /// Hide on both activation and deactivation.
    /// </summary>
    void UpdateTutorial()
    {
        if( moveTutorialHand != null && !moveTutorialHand.Equals(null) )
        {
            switch (tutorialTriggerType)
            {
                case TutorialTriggerTypes.Hide:
                    moveTutorialHand.Hide();
                    break;
                case TutorialTriggerTypes.MoveForward:
                    moveTutorialHand.PlayerMoveForward(activated);
                    break;
                case TutorialTriggerTypes.MoveBack:
                    moveTutorialHand.PlayerMoveBack(activated);
                    break;
                case TutorialTriggerTypes.MoveLeft:
                    moveTutorialHand.PlayerMoveLeft(activated);
                    break;
                case TutorialTriggerTypes.MoveRight:
                    moveTutorialHand.PlayerMoveRight(activated);
                    break;
                case TutorialTriggerTypes.Shoot:
                    moveTutorialHand.PlayerShoot(activated);
                    break;
            }
        }
    }

    /// <summary>
    /// Calls CompletedMove at most once until PoolStart clears completed again.
    /// </summary>
    void OnCompletedMove ()
    {
        if (!completed && moveTutorialHand != null && !moveTutorialHand.Equals(null) ) {
            moveTutorialHand.CompletedMove ();
        }
        completed = true;
    }

    void IPoolable.PoolAwake(bool firstTime)
    {
    }

    void IPoolable.PoolStart(bool firstTime)
    {
        completed = false;
        // Unity calls Start only once per component, so a reused instance reruns it here to
        // subscribe again; the first start is left to Unity so handlers are not added twice.
        if (!firstTime)
        {
            Start();
        }
    }

    void IPoolable.PoolOnDestroy(bool realDestroy)
    {
        // Unsubscribes whenever the pool retires the object, whether or not it is really
        // destroyed.
        OnDestroy();
    }
}
