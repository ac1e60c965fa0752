namespace TaldeDex.Internal
{
	public interface IMediaSharePlatform
	{
		/// <summary>
		/// Shares a capture of the screen through the platform; onDone runs when sharing ends.
		/// </summary>
		void ShareScreenshot(System.Action onDone);
	}
}
