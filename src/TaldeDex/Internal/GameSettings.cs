/*
 * Keeps typed settings as boxed values in one string-keyed dictionary inside a Memento, which is
 * registered with persistent storage under a fixed key and version. Getters return the caller's
 * default for absent keys, and setters overwrite existing entries. LoadFromStorage replaces the
 * memento and then makes the cloud-save flag default to true.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	public class GameSettings : IGameSettings {

		[System.Serializable]
		public class Memento {
			public SerializableDictionary<string, object> values = new SerializableDictionary<string, object>();
		}

		private Memento memento = new Memento();
		private const int SAVE_VERSION = 1;
		private const string SAVE_KEY = "SETTINGS";
		private PersistentStorageGameServices storage = null;

		public const string KEY_CLOUDSAVE = "_CLOUDSAVE";

		public GameSettings(PersistentStorageGameServices storage) {
			this.storage = storage;
			storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, true);
		}

		public void SetFloat(string key, float v) {
			this.memento.values[key] = v;
		}

		public float GetFloat(string key, float dflt) {
			if (!this.memento.values.ContainsKey(key)) {
				return dflt;
			}
			// The cast unboxes the stored object, so reading a key written by a different setter
			// throws InvalidCastException. For example, SetInt followed by GetFloat on the same
			// key fails.
			return (float)this.memento.values[key];
		}

		public void SetString(string key, string v) {
			this.memento.values[key] = v;
		}

		public string GetString(string key, string dflt) {
			if (!this.memento.values.ContainsKey(key)) {
				return dflt;
			}
			return (string)this.memento.values[key];
		}

		public void SetInt(string key, int v) {
			this.memento.values[key] = v;
		}

		public int GetInt(string key, int dflt) {
			if (!this.memento.values.ContainsKey(key)) {
				return dflt;
			}
			return (int)this.memento.values[key];
		}

		public void SetBool(string key, bool v) {
			this.memento.values[key] = v;
			// Only the cloud-save key is forwarded to storage; other bool keys stay in the
			// dictionary alone.
			if (key.Equals(KEY_CLOUDSAVE)) {
				storage.EnableCloudSave(v);
			}
		}

		public bool GetBool(string key, bool dflt) {
			if (!this.memento.values.ContainsKey(key)) {
				return dflt;
			}
			return (bool)this.memento.values[key];
		}

		public void DeleteAll() {
			// Puts a new dictionary on the same memento; the cloud-save default is not re-added
			// here.
			this.memento.values = new SerializableDictionary<string, object>();
		}

		public void LoadFromStorage() {
			// A missing key, or a saved version other than 1, discards the stored values and
			// registers a fresh memento instead of loading.
			if (storage.HasKey(SAVE_KEY) == false || storage.GetKeyVersion(SAVE_KEY) != SAVE_VERSION) {
				memento = new Memento();
				storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, true);
			} else {
				memento = storage.Load<Memento>(SAVE_KEY, true);
			}
			DefaultMemento(memento);
		}

		public void DefaultMemento(Memento memento) {
			if (!memento.values.ContainsKey(KEY_CLOUDSAVE)) {
				memento.values[KEY_CLOUDSAVE] = true;
			}
		}
	}
}
