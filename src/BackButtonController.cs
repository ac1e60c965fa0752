using UnityEngine;

/// <summary>
/// Back button controller manages back actions for androi device.
/// Methods are empty for iOS, as it is not required there.
/// </summary>
public class BackButtonController
{
	bool active;

	public BackButtonController ()
	{
		active = false;
	}

	/// <summary>
	/// Setup while already active only logs a warning, so a second setup is ignored.
	/// </summary>
	public void Setup(System.Action backAction)
	{
		if(active)
		{
			TaldeDex.Log.w("BackButtonController already set. Ignoring setup.");
			return;
		}

		active = true;
	}

	/// <summary>
	/// On an inactive controller this behaves as Setup.
	/// </summary>
	public void Replace(System.Action backAction)
	{
		if (!active)
		{
			Setup(backAction);
			return;
		}
	}

	/// <summary>
	/// Clear on an inactive controller only logs a warning.
	/// </summary>
	public void Clear()
	{
		if(!active)
		{
			TaldeDex.Log.w("BackButtonController not set. Ignoring reset.");
			return;
		}

		active = false;
	}
}
