/*
 * On Start, turns on raycasting for the pack screen's Text so that it receives pointer input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StickerPackTutorialInput : MonoBehaviour {

    [SerializeField]
    private GameObject PackScreen;

	// Use this for initialization
	void Start () {
        PackScreen.GetComponent<Text>().raycastTarget = true;
    }
	
}
