/*
 * Gives animation-driven calls their effects: it spawns the stars and end effects at their points
 * when both the prefab and the point are set, and forwards ThrowAvatar to the EndBall on this
 * object or a parent.
 */
using UnityEngine;

public class EndBallAnimation : MonoBehaviour 
{
	[SerializeField] GameObject starsFX;
	[SerializeField] Transform starsFXPoint;
	[SerializeField] GameObject endFX;
	[SerializeField] Transform endFXPoint;
	
	
	public void SpawnStarsFX ()
	{
		if(starsFX && starsFXPoint)
		{
			Pool.Instantiate (starsFX, starsFXPoint.position, Quaternion.identity);
		}
	}
	
	public void SpawnEndFX ()
	{
		if(endFX && endFXPoint)
		{
			Pool.Instantiate (endFX, endFXPoint.position, Quaternion.identity);
		}
	}
	
	
	public void ThrowAvatar ()
	{
		GetComponentInParent<EndBall> ().ThrowAvatar ();
	}
}
