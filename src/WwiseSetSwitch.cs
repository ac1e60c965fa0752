public class WwiseSetSwitch : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// the pause counter
	/// </summary>
	public static int pauseCounter = 0;

	/// <summary>
	/// Sets the given switch on this game object
	/// </summary>
	private void Start()
	{
		// Set once at Start on this GameObject. Changing the fields later needs another SetSwitch
		// call.
		AkSoundEngine.SetSwitch(typeGroup, switchState, this.gameObject);
	}

	[UnityEngine.SerializeField]
	private string typeGroup = string.Empty; // the switch type (Wwise group)
	[UnityEngine.SerializeField]
	private string switchState = string.Empty; // the switch subtype (Wwise name of the switch)

	/// <summary>
	/// Initializes a new instance of the <see cref="WwiseSetSwitch"/> class.
	/// </summary>
	public WwiseSetSwitch()
	{
	}
}
