/*
 * Each LateUpdate, turns the object so its up axis points against its movement since the last
 * frame. World x/z motion is mapped onto the x/y plane, and the turn is smoothed over
 * lerpDuration.
 */
using UnityEngine;

public class DragonTail : MonoBehaviour
{
	[SerializeField]
	private float lerpDuration = 0.2f;

	private Vector3 lastPosition = Vector3.zero;

	private void OnEnable ()
	{
		// Resetting on enable keeps a pooled reuse from reading the jump from its old position as
		// movement.
		lastPosition = transform.position;
	}

	private void LateUpdate ()
	{
		var aux = transform.position - lastPosition;
		lastPosition = transform.position;

		var dir = new Vector3 (aux.x, aux.z, 0f);

		if (lerpDuration > 0)
		{
			transform.up = Vector3.Lerp (transform.up * -1, dir.normalized, Time.deltaTime / lerpDuration) * -1;
		}
		else
		{
			transform.up = dir.normalized * -1;
		}
	}
}
