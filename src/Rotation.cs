/*
 * Spins the object about Z at speed degrees per second, ignoring time scale.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {
    [SerializeField] private float speed = 0;

    private void Update() {
        transform.Rotate(Vector3.forward * speed * Time.unscaledDeltaTime);
    }
}
