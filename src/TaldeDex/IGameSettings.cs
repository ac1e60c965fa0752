namespace TaldeDex
{
	/// <summary>
	/// Typed settings by key; a getter returns dflt when the key was never set.
	/// </summary>
	public interface IGameSettings
	{
		void SetInt(string key, int v);
		int GetInt(string key, int dflt);
		void SetBool(string key, bool v);
		bool GetBool(string key, bool dflt);
	}
}
