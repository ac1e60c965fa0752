/*
 * A debug helper: pressing the 1 key disables every Animator that FindObjectsOfType returns.
 */
using UnityEngine;

public class TestScene : MonoBehaviour {

	void Update () {
		if(Input.GetKeyDown(KeyCode.Alpha1)){
			DisableAnimators();
		}
	}

	void DisableAnimators(){
		Animator[] arr = FindObjectsOfType<Animator>();
		foreach(Animator anim in arr){
			anim.enabled = false;
		}
	}
}
