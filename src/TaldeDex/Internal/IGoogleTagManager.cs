namespace TaldeDex.Internal
{
	/// <summary>
	/// Remote configuration container; GetString returns "" when it holds no value.
	/// </summary>
	public interface IGoogleTagManager
	{
		void Init(string containerId);
		string GetString(string key);
	}
}
