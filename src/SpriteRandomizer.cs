/*
 * Assigns a random sprite from the list in Awake, then deactivates the object.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRandomizer : MonoBehaviour {
    [SerializeField]
    private Sprite[] sprites;
    // Use this for initialization
    void Awake() {
        GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
        gameObject.SetActive(false);
    }
}
