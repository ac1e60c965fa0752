/*
 * Registers this object with EventDispatcher as a follow target tagged by kind, and supplies a
 * camera rect of size rectSize. The rect's center is the object's x/z position plus an offset.
 * That offset is lerped from the left to the right displacement by where the object sits across
 * the current playable rect. That rect is cached and fetched again from LevelInfo only when none
 * is cached or the object leaves it. Registration happens in Start and again on each pool reuse.
 */
using UnityEngine;

public class Followable : MonoBehaviour, IPoolable {
	public enum Kind {
		Avatar,
		DummyAvatar,
		Mob,
		Area,
		Bonus,
		BossCamera
	}


    [SerializeField]
    Vector2 leftCenterDisplacement;
    [SerializeField]
    Vector2 rightCenterDisplacement;

	[SerializeField]
	Vector2 rectSize;

	public GameObject parentObject;

	public Kind kind;

	LevelInfo levelInfo;

	Rect currentPlayableRect;

	private Rect GetPlayableRect ()
	{
		// A default Rect means no playable rect has been fetched yet.
		if (currentPlayableRect == default(Rect) || !currentPlayableRect.Contains (new Vector2 (transform.position.x, transform.position.z)))
		{
			currentPlayableRect = levelInfo.GetPlayableRect (transform.position);
		}
		return currentPlayableRect;
	}

    Vector2 GetCenter()
    {
		Rect rect = GetPlayableRect ();
		float ratio;
		if(rect.width == 0)
		{
			ratio = 0;
		}
		else
		{
			// For example, xMin 0, width 10 and x 2.5 give a ratio of 0.25; Vector2.Lerp clamps
			// ratios outside 0 to 1.
			ratio = (transform.position.x - rect.xMin) / rect.width;
		}
		var final = Vector2.Lerp(leftCenterDisplacement, rightCenterDisplacement, ratio) + new Vector2(transform.position.x, transform.position.z);
		Debug.DrawLine(new Vector3(final.x, 0, final.y), new Vector3(final.x, 0, final.y) + Vector3.up, Color.red);
		Debug.DrawLine(new Vector3(final.x, 0, final.y), new Vector3(final.x, 0, final.y) + Vector3.right, Color.red);
		return final;
    }

	public Rect GetCameraRect ()
	{   			          
    	return new Rect() { size = rectSize, center = GetCenter() };   
	}

	void Awake ()
	{
		levelInfo = LevelInfo.GetInstance ();
	}

	void Start ()
	{
		EventDispatcher.NewFollowableObject (this);
	}

    public void PoolStart(bool firstTime)
    {
		if (!firstTime)
		{
			EventDispatcher.NewFollowableObject (this);
		}
	}

    public void PoolAwake(bool firstTime)
    {
		if (!firstTime)
		{
			levelInfo = LevelInfo.GetInstance ();
		}
	}

	public void PoolOnDestroy(bool realDestroy)
	{ 
	}
}
