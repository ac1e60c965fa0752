/*
 * On Finish, destroys the configured component if it still exists and, if selfDestroy is set, this
 * component too.
 */
using UnityEngine;

public class DestroyComponentOnFinish : MonoBehaviour, IFinisher
{
	public Component componentToDestroy;
	public bool selfDestroy;

	public void Finish (GameObject finisher=null)
	{
		if (componentToDestroy != null && !componentToDestroy.Equals(null))
		{
			Destroy (componentToDestroy);
		}
		if (selfDestroy)
		{
			Destroy (this);
		}
	}
}
