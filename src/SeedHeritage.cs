/*
 * Component with empty Start and Update bodies, so it does no work each frame.
 */
using UnityEngine;

public class SeedHeritage : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
