/*
 * Turns screen touches into avatar moves and shots. Each frame, Update feeds direct touches into
 * at most two tracked touches: the first one begun is the main touch and a second one is the boost
 * touch. The main touch is checked for a swipe first, and CheckShoot uses that moving result, so a
 * swipe does not also shoot. Each tracked touch is dropped once it is ending. Shots go through
 * Shoot and EndShoot, or through Power and EndPower when useConeToShoot is on and a shoot cone
 * exists.
 */
using UnityEngine;

public class TouchHandler : InputHandler
{
	[HideInInspector]
	public bool waitForTouchEnd;
	private TouchData currentTouchData = null;
	protected TouchData boostTouchData = null;
	ConeChecker shootingCone = null;
	ConeChecker movingCone = null;

	public override void Init(PlayerInput playerInput, Avatar avatar)
	{
		this.currentTouchData = null;

		// Keeps the last Shoot cone and the last Move cone found among the children.
		ConeChecker[] cones = avatar.GetComponentsInChildren<ConeChecker>();
		foreach(ConeChecker cone in cones) {
			switch (cone.type)
			{
			case ConeChecker.Type.Shoot:
				this.shootingCone = cone;
				break;
			case ConeChecker.Type.Move:
				this.movingCone = cone;
				break;
			default:
				break;
			}
		}
		base.Init (playerInput, avatar);
	}

	public override void Destroy()
	{
	}

	public override void Update()
	{
		bool moving = false;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.touches[i];
			if (t.type != TouchType.Indirect)
			{
				FindOrCreateTouchData(t);
			}
		}
		if (currentTouchData != null)
		{
			if(Input.touchCount == 0)
			{
				// With no touches left, the main touch is forced to end so it still gets its
				// release handling.
				currentTouchData.ForceEnd();
			}
			CheckMove (currentTouchData, out moving);
			CheckShoot (currentTouchData, moving);
			if (currentTouchData.IsTouchEnding ()) currentTouchData = null;
		}
		if (boostTouchData != null)
		{
			if (boostTouchData.IsTouchEnding ()) boostTouchData = null; 
		}
	}
	
	protected void FindOrCreateTouchData(Touch t)
	{
		if( currentTouchData != null && currentTouchData.touchId == t.fingerId)
		{
			currentTouchData.UpdateTouch(t);
		}
		if( boostTouchData != null && boostTouchData.touchId == t.fingerId)
		{
			boostTouchData.UpdateTouch(t);
		}
		if(t.phase == TouchPhase.Began)
		{
			if( currentTouchData == null)
			{
				currentTouchData = new TouchData(t);
			}
			else if (boostTouchData == null)
			{
				boostTouchData = new TouchData(t);
			}
		}
	}
	
	protected void CheckMove( TouchData td, out bool moving)
	{
		moving = td.moved;
		// A swipe is judged at most once per touch. With waitForTouchEnd set, it is judged only on
		// release.
		if( td != null && ( td.IsTouchEnding() || !waitForTouchEnd ) && !td.moved)
		{
			// Dividing by dpi turns pixels into inches, so swypeDistance means the same distance
			// on any screen.
			Vector2 movement = td.GetMovement() / Screen.dpi;
			if (movement.magnitude >= PlayerInput.swypeDistance)
			{
				Vector2 result = Vector2.zero;
				moving = true;
				// Keeps only the dominant axis, so (0.3, -0.1) gives (1, 0), and an exact diagonal
				// leaves the result zero.
				if (Mathf.Abs (movement.x) > Mathf.Abs (movement.y)) result.x = Mathf.Sign (movement.x);
				if (Mathf.Abs (movement.y) > Mathf.Abs (movement.x)) result.y = Mathf.Sign (movement.y);

				bool speed = false;
				if (boostTouchData != null)
				{
					Vector2 boost = boostTouchData.GetMovement() / Screen.dpi;
					Vector2 resultBoost = Vector2.zero;
					if (boost.magnitude >= PlayerInput.swypeDistance) {
						if (Mathf.Abs (boost.x) > Mathf.Abs (boost.y)) resultBoost.x = Mathf.Sign (boost.x);
						if (Mathf.Abs (boost.y) > Mathf.Abs (boost.x)) resultBoost.y = Mathf.Sign (boost.y);
					}

					// Boost is on when the second touch's direction matches, for example both (0,
					// 1).
					speed = result == resultBoost;
				}

				td.moved = true;
				avatar.Move( result, speed);
			}
		}

		//A short released touch without movement moves forward when no enemy is in range
		if (shootingCone != null && td != null && !moving && td.GetTime() < PlayerInput.maxTouchTime && td.IsTouchEnding())
		{
			if(PlayerInput.useConeToShoot)
			{
				if(movingCone == null || !movingCone.AreEnemiesInRange())
				{
					td.moved = true;
					moving = true;
					avatar.Move(Vector2.up, false);
				}
			}
			else
			{
				if(!shootingCone.AreEnemiesInRange())
				{
					td.moved = true;
					moving = true;
					avatar.Move(Vector2.up, false);
				}
			}
		}
	}

	protected void CheckShoot(TouchData td, bool moving)
	{
		// Both branches follow the same tap rule: a touch that is not swiping starts when held for
		// maxTouchTime or released, and its release ends the shot and blocks further shooting from
		// that touch.
		if (!PlayerInput.useConeToShoot || shootingCone == null)
		{
			if (td != null && !moving && !td.shootCanceled)
			{
				if (td.GetTime () >= PlayerInput.maxTouchTime || td.IsTouchEnding())
				{
					if (!td.shooting)
					{
						td.shooting = true;
						avatar.Shoot (td.GetPressure ());
					}
				}
			}
			if (td != null && !td.shootCanceled && td.IsTouchEnding () && td.shooting)
			{
				avatar.EndShoot ();
				td.shooting = false;
				td.shootCanceled = true;
			}
		}
		else
		{
			if (td != null && !moving && !td.shootCanceled)
			{
				if (td.GetTime () >= PlayerInput.maxTouchTime || td.IsTouchEnding())
				{
					if (!td.shooting)
					{
						td.shooting = true;
						avatar.Power ();
					}
				}
			}
			if (td != null && !td.shootCanceled && td.IsTouchEnding () && td.shooting)
			{
				avatar.EndPower (0);
				td.shooting = false;
				td.shootCanceled = true;
			}
		}
	}
}
