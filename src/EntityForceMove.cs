/*
 * While forward is set, pushes any avatar in this trigger by direction on every physics step, but
 * only if its PlayerInput is enabled. forward is public so other code can stop the push. PoolStart
 * turns it back on for each reuse.
 */
using UnityEngine;

public class EntityForceMove : MonoBehaviour, IPoolable {
	[SerializeField]
	private Vector2 		direction;
	public 	bool 			forward;

	public void PoolStart( bool firstTime ){
		forward = true;
	}

	public void PoolAwake( bool firstTime ){}

	public void PoolOnDestroy( bool realDestroy ){}

	void OnTriggerStay( Collider collider ) {
		if( forward == false ) {
			return;
		}
		PlayerInput playerInput = collider.GetComponent<PlayerInput>();
		if( playerInput && playerInput.enabled ) {
			collider.GetComponent<Avatar>().Move(direction, false);
		}
	}
}
