namespace TaldeDex.Internal
{
	/// <summary>
	/// Takes a remote or local override addressed by a path such as "timer/awake_base/cooldown".
	/// path[idx] is the part this receiver reads; it returns false for keys it doesn't know.
	/// </summary>
	public interface IRemoteConfigReceiver
	{
		bool UpdateParamFromRemote(string[] path, int idx, object value);
	}
}
