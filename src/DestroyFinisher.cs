/*
 * On Finish, returns this GameObject to the pool or destroys it outright, depending on usePool.
 */
using UnityEngine;

public class DestroyFinisher : MonoBehaviour, IFinisher {
	[SerializeField]
	bool usePool = true;

	public void Finish (GameObject finisher=null)
	{
		if (usePool)
		{
			Pool.Destroy (gameObject);
		}
		else
        {
			Destroy(gameObject);
	    }
    }
}
