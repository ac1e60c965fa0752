/*
 * Sends the parent GameObject to Pool.Destroy; this needs the object to have a parent.
 */
using UnityEngine;

public class DestroyParentReceiver : MonoBehaviour {

	public void DestroyParent()
	{
		Pool.Destroy(transform.parent.gameObject);
	}
}
