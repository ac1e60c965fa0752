/*
 * Alive variant that uses the damage from the dealer's EndBallDamage component when the dealer has
 * one, and otherwise the amount passed in.
 */
using UnityEngine;

public class EndBallAlive : Alive {
	public override void OnDamage(float damage, GameObject dealer) {
		EndBallDamage endBallDamageScript = dealer.GetComponent<EndBallDamage>();
		if(endBallDamageScript) {
			base.OnDamage(endBallDamageScript.endBallDamage, dealer);
		} else {
			base.OnDamage(damage, dealer);
		}
	}
}
