/*
 * On pool start it reports value as score and spawns one pooled "+value" label from charPrefab at
 * this position. Labels are kept in a set so that PoolOnDestroy can stop the coroutine and return
 * every label to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PlutoniumChestDrop : MonoBehaviour, IPoolable 
{
	#region Inspector
	
	[SerializeField] private GameObject charPrefab;
	[SerializeField] private bool useUnscaledTime;
	
	#endregion
	
	#region Attributes
	
	[HideInInspector] public int value = 1;
	
    [SerializeField]
    private float charDelay = 0.2f;
	
	private HashSet<GameObject> chars = new HashSet<GameObject>();
	
	#endregion

	#region Pooling

	public void PoolStart(bool firstTime)
	{
		EventDispatcher.ScoreGained(value);
		StartCoroutine(BuildScore(value, 1.0f));
	}
	
	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		StopAllCoroutines();
		ReleaseCharacters();
	}
	
	#endregion
	
	#region Behaviour
	
	private IEnumerator BuildScore(int quantity, float scale)
	{
		//Instantiate char
		GameObject charGO = Pool.Instantiate(charPrefab, transform.position, Quaternion.identity);
		charGO.GetComponentInChildren<Text>().text = string.Format("+{0}", quantity);
		Animator animator = charGO.GetComponentInChildren<Animator>();
		// useUnscaledTime picks both the animator update mode and the kind of wait, so the label
		// keeps animating when the time scale is 0.
		animator.updateMode = useUnscaledTime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
		animator.enabled = true;
		charGO.transform.localScale = new Vector3(scale, scale, 1.0f);
		chars.Add(charGO);
		
		//Wait
		if(useUnscaledTime)
		{
			// The coroutine ends after this wait; no further label is spawned.
			yield return new WaitForSecondsRealtime(charDelay);
		}
		else
		{
			yield return new WaitForSeconds(charDelay);
		}
	}
	
	private void ReleaseCharacters()
	{
		foreach(GameObject o in chars)
		{
			// Labels go back to the pool together with the drop, so a reused drop starts with an
			// empty set.
			Pool.Destroy(o);
		}
		chars.Clear();
	}
	
	#endregion
}
