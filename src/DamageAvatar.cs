/*
 * Deals one point of damage to any object on the Avatars layer that enters this trigger and has an
 * IDamageReceptor. It does nothing while a rewind is in progress or while DamageEnabled has been
 * set to false.
 */
using UnityEngine;

public class DamageAvatar : MonoBehaviour {
	
	private static bool layerInitialized;
	private static int avatarsLayer = 0;
	
	private bool damageEnabled = true;

	public bool DamageEnabled{
		set{ damageEnabled = value; }
	}

	void Awake(){
		// The layer lookup is cached in statics, so only the first instance's Awake does it.
		if( ! layerInitialized ){
			avatarsLayer = LayerMask.NameToLayer("Avatars");
			layerInitialized = true;
		}
	}
	
	void OnTriggerEnter( Collider collider ){
		if( Rewinder.isRewinding || ! damageEnabled ){
			return;
		}

		IDamageReceptor dmgReceptor = collider.GetComponent<IDamageReceptor>();
		if( dmgReceptor != null && collider.gameObject.layer == avatarsLayer ) {
			dmgReceptor.OnDamage( 1, gameObject );
		}
	}
}
