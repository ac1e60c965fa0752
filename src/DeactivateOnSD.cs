/*
 * When QualitySelector.IsHD() is false, switches off the listed GameObjects and disables the
 * listed components. This happens in Awake and again each time the pool reuses the object. Only
 * Behaviour and Renderer entries can be disabled; other component types are left as they are.
 */
using UnityEngine;

public class DeactivateOnSD : MonoBehaviour, IPoolable {
	[SerializeField]
	GameObject[] turnOffGameObjects;
	[SerializeField]
	Component[] turnOffComponents;


	void Awake()
	{
		Deactivate();
	}

    public void PoolAwake(bool firstTime)
    {
		Deactivate();
	}

    public void PoolStart(bool firstTime)
    {
    }

	public void PoolOnDestroy(bool realDestroy)
	{
	}

	void Deactivate()
	{
		if(!QualitySelector.IsHD())
		{
			for (int i = 0; i < turnOffGameObjects.Length; i++)
			{
				turnOffGameObjects[i].gameObject.SetActive(false);
			}

		    for (int i = 0; i < turnOffComponents.Length; i++)
		    {
			    if (turnOffComponents[i] is Behaviour)
			    {
				    ((Behaviour) turnOffComponents[i]).enabled = false;
			    }
			    if (turnOffComponents[i] is Renderer)
			    {
				    ((Renderer) turnOffComponents[i]).enabled = false;
			    }
		    }
		}
	}
}
