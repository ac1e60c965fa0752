/*
 * Pooled back button that calls goBackFunction once per use. It waits blindPackDelay seconds when
 * hasToWaitFunction returns true, and uses zero delay otherwise. Both delegates must be set before
 * a click.
 */
using UnityEngine;
using System.Collections;

public class BuyStickersBackButton : MonoBehaviour, IPoolable 
{
	public delegate bool HasToWait();
	public HasToWait hasToWaitFunction;

	public delegate void GoBack();
	public GoBack goBackFunction;

	private bool done = false;

	/// <summary>
	/// Re-arms the one-shot click when the pool reuses the object.
	/// </summary>
	public void PoolAwake(bool firstTime)
	{
		done = false;
	}

	public void PoolStart(bool firstTime) {}
	
	public void PoolOnDestroy(bool realDestroy) {}

	public void OnClick(float blindPackDelay)
	{
		if (done)
		{
			return;
		}
		
		done = true;

		bool wait = hasToWaitFunction();

		if (wait) 
		{
			StartCoroutine(WaitAndGoBack(blindPackDelay));
		}
		else 
		{
			StartCoroutine(WaitAndGoBack(0.0f));
		}
	}

	IEnumerator WaitAndGoBack(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		goBackFunction();
	}
}
