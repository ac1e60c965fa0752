namespace TaldeDex.Internal
{
	/// <summary>
	/// No system exit dialog on this platform.
	/// </summary>
	class HardwareNull : IHardware
	{
		public void EnableExitSystemDialog(bool enable)
		{
		}
	}
}
