namespace TaldeDex.Internal
{
	/// <summary>
	/// No share sheet on this platform: nothing is shared and the caller goes on at once.
	/// </summary>
	class MediaSharePlatformNull : IMediaSharePlatform
	{
		public void ShareScreenshot(System.Action onDone)
		{
			if (onDone != null)
				onDone();
		}
	}
}
