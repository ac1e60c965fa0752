namespace TaldeDex.Internal
{
	public interface IHardware
	{
		/// <summary>
		/// Whether the system's exit dialog answers the back key.
		/// </summary>
		void EnableExitSystemDialog(bool enable);
	}
}
