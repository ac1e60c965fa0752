/*
 * Declares keyed, versioned object storage: objects are registered under a key and a version,
 * loaded back by type, deleted one key at a time or all together, and saved together.
 */
namespace TaldeDex
{
	public interface IPersistentStorage {
		void SaveAll();

		void Register<T>(string key, T obj, int version, bool localOnly = false) where T: class, new();

		bool HasKey(string key);

		int GetKeyVersion(string key);

		T Load<T>(string key, bool localOnly = false) where T: class, new();

		void DeleteAll();

		void SetMetadata(string key, object value);

		void DeleteKey(string key);

		void GameCenterSaveComplete();

		int GetSavedABVersion();
	}
}
