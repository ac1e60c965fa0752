/*
 * A floor button that arms the end ball while it is held down. Pressing hides the colour tile,
 * activates the ball, and raises the static Pressed flag and its event; releasing reverses each of
 * these steps.
 */
using UnityEngine;

public class EndBallSwitch : MonoBehaviour, IFloorButtonReceiver
{
	[SerializeField] EndBall endBall;
	[SerializeField] GameObject colorTile;


	public static bool Pressed {get; private set;}


	public void OnPushDown(Avatar avatar)
	{
		colorTile.SetActive(false);
		endBall.Activate();
		Pressed = true;
		
		EventDispatcher.onEndBallSwitchDown();
	}

	public void OnPushUp(Avatar avatar)
	{
		colorTile.SetActive(true);
        endBall.Deactivate();
        Pressed = false;
	    EventDispatcher.onEndBallSwitchUp();
	}
}
