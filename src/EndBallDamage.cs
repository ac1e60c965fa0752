/*
 * Holds an end-portal damage value exposed to the remote game-design parameter system.
 */
using TaldeDex;
using UnityEngine;

public class EndBallDamage : MonoBehaviour {

	[GameDesignParam("FLOYDS", "", Help = "Override of the damage of the end portal.")]
	public float endBallDamage;

}
