namespace TaldeDex
{
	/// <summary>
	/// Holder of the remote game design params for the design overlay, handed to
	/// PlatformServices.SetRemoteGameDesignParamsHolder. The overlay is not used here, so it holds
	/// nothing.
	/// </summary>
	public class RemoteGameDesignParamsHolder
	{
	}
}
