/*
 * Holds an array of parent transforms assigned in the Unity inspector.
 */
using UnityEngine;

public class PacksLayout : MonoBehaviour {

    public Transform[] parents;

}
