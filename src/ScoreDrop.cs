/*
 * Computes a score when the pool starts it, reports it through EventDispatcher, and spells it out
 * with pooled character prefabs. Multiplier drops show "x" plus the current multiplier as scaled,
 * non-animated characters spawned all at once. The static lastMultiplier keeps only the newest
 * multiplier drop alive. Spawned characters are kept in a set so PoolOnDestroy can stop spawning
 * and return them. CalculateScore is virtual.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreDrop : MonoBehaviour, IPoolable 
{
	#region Inspector
	
	[SerializeField] protected int multiplier;
	[SerializeField] protected GameObject charPrefab;
	[SerializeField] protected bool useUnscaledTime;
	
	[SerializeField] protected int score = 1;
	[SerializeField] protected float charSeparation = 1.0f;
	[SerializeField] protected float charDelay = 0.2f;
	[SerializeField] protected int fontSize = 3;
	[SerializeField] protected bool applyModifyers = true;
	
	#endregion
	
	#region Attributes

	private static ScoreDrop lastMultiplier = null;
	private HashSet<GameObject> chars = new HashSet<GameObject>();
	
	protected int finalScore = 1;
	
	#endregion

	#region Pooling

	public void PoolStart(bool firstTime)
	{
		CalculateScore();
	}

	public void PoolAwake(bool firstTime)
	{
		
	}
	
	public void PoolOnDestroy(bool realDestroy)
	{
		if(lastMultiplier == this)
		{
			lastMultiplier = null;
		}
		
		StopAllCoroutines();
		
		ReleaseCharacters();
	}
	
	#endregion
	
	#region Score

	protected virtual void CalculateScore()
	{
		if(applyModifyers)
		{
			// Example: score 1, multiplier 3 and difficulty 2 give 1 * 3 * (2 + 1) = 9.
			finalScore = score * MultiplierBag.GetMultiplier() * (Singleton<LevelInfo>.GetInstance().GetDifficulty() + 1);
		}
		else
		{
			finalScore = score;
		}
		
		// A score of zero or less is not reported but is still displayed.
		if(finalScore > 0)
		{
			EventDispatcher.ScoreGained(finalScore);
		}
		
		if(multiplier > 0)
		{
			if(lastMultiplier != null)
			{
				// Destroying the previous multiplier drop runs its PoolOnDestroy, which clears
				// lastMultiplier and releases its characters before this drop takes its place.
				Pool.Destroy(lastMultiplier.gameObject);
			}
			lastMultiplier = this;
			//For the multipliars we only use one picture scaled
			StartCoroutine(BuildScore("x" + MultiplierBag.GetMultiplier().ToString(), 1.0f + 0.1f * MultiplierBag.GetMultiplier()));
		}
		else
		{
			//For the rest we build it one character at a time
			StartCoroutine(BuildScore(finalScore.ToString(), 1.0f));
		}
	}
	
	protected IEnumerator BuildScore(string text, float scale)
	{
		// Example: "120" with separation 1 and scale 1 gives xOffset 1.5, and characters at -1.5,
		// -0.5 and +0.5 from the drop's position.
		float xOffset = ((float)text.Length/2.0f) * charSeparation;
		
		for(int i = 0; i < text.Length; i++)
		{
			//Instantiate char
            GameObject charGO = Pool.Instantiate(charPrefab,
			                                     transform.position - (Vector3.right * xOffset * scale) + (Vector3.right * charSeparation * (float)i * scale),
			                                     Quaternion.identity);
			Text charText = charGO.GetComponentInChildren<Text>();
			charText.text = text[i].ToString();
			charText.fontSize = fontSize;
			Animator animator = charGO.GetComponentInChildren<Animator>();
			animator.updateMode = useUnscaledTime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
			animator.enabled = true;
			charGO.transform.localScale = new Vector3(scale, scale, 1.0f);
			if(multiplier > 0)
			{
				// Multiplier characters stay still, because their animator is switched off again
				// right after being enabled.
				charGO.GetComponentInChildren<Animator>().enabled = false;
			}
			chars.Add(charGO);
			
			//Wait
			if(multiplier == 0)
			{
				// The wait happens only when multiplier is 0, so score digits appear one at a
				// time, charDelay apart.
				if(useUnscaledTime)
				{
					yield return new WaitForSecondsRealtime(charDelay);
				}
				else
				{
					yield return new WaitForSeconds(charDelay);
				}
			}
		}
	}
	
	protected void ReleaseCharacters()
	{
		foreach(GameObject o in chars)
		{
			Pool.Destroy(o);
		}
		chars.Clear();
	}
	
	#endregion
}
