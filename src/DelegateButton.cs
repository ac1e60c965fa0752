/*
 * Invokes buttonFnc when Button is called, and does nothing if none is set.
 */
using UnityEngine;

public class DelegateButton : MonoBehaviour
{
	public delegate void ButtonFnc ();

	public ButtonFnc buttonFnc;

	public void Button ()
	{
		if (this.buttonFnc != null)
			this.buttonFnc ();
	}
}
