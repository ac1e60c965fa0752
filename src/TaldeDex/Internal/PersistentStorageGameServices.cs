using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Saves the registered objects (mementos) as XML, each with its version, in one file under
	/// the persistent data folder, and keeps a copy in the game services' cloud save when the
	/// player is signed in and cloud save is on.
	///
	/// HasKey, GetKeyVersion and Load answer from what was saved (the file read at start, updated
	/// by every SaveAll), never from objects only registered since, until Load or SaveAll has
	/// taken a key: from then on the object registered under it is the key's live state, which Load
	/// returns with what changed since the last save. Load registers the object it returns, so the
	/// next SaveAll saves it again.
	/// </summary>
	public class PersistentStorageGameServices : IPersistentStorage
	{
		/// <summary>
		/// What the save file and the cloud copy hold.
		/// </summary>
		public class SaveData
		{
			public SerializableDictionary<string, MementoBundle> bundles = new SerializableDictionary<string, MementoBundle>();
			public SerializableDictionary<string, object> metadata = new SerializableDictionary<string, object>();
		}

		class Registration
		{
			public object obj;
			public int version;
			public bool localOnly;
		}

		const string SAVE_FILE = "savedata.xml";

		IGameServicesInternal gameServices;
		IGameMetrics gameMetrics;
		SaveData saved;
		Dictionary<string, Registration> registered = new Dictionary<string, Registration>();
		HashSet<string> live = new HashSet<string>();
		bool cloudSave = false;
		bool cloudSaveInFlight = false;
		SaveData remoteData;
		Action<SerializableDictionary<string, object>, SerializableDictionary<string, object>> resolveCloudConflict;

		public PersistentStorageGameServices(IGameServicesInternal gameServices)
		{
			this.gameServices = gameServices;
			saved = File.Exists(SavePath()) ? FromXml<SaveData>(File.ReadAllText(SavePath())) : new SaveData();
		}

		static string SavePath()
		{
			return Path.Combine(Application.persistentDataPath, SAVE_FILE);
		}

		/// <summary>
		/// Play time goes into the metadata ("playtime", in milliseconds) on every save.
		/// </summary>
		public void SetGameMetrics(IGameMetrics gameMetrics)
		{
			this.gameMetrics = gameMetrics;
		}

		public void SaveAll()
		{
			foreach (KeyValuePair<string, Registration> kvp in registered)
			{
				MementoBundle bundle = new MementoBundle();
				bundle.data = ToXml(kvp.Value.obj);
				bundle.version = kvp.Value.version;
				saved.bundles[kvp.Key] = bundle;
				live.Add(kvp.Key);
			}
			if (gameMetrics != null)
				saved.metadata["playtime"] = (long)gameMetrics.GetPlayTime().TotalMilliseconds;

			File.WriteAllText(SavePath(), ToXml(saved));

			SaveToCloud();
		}

		public void Register<T>(string key, T obj, int version, bool localOnly = false) where T : class, new()
		{
			Registration reg = new Registration();
			reg.obj = obj;
			reg.version = version;
			reg.localOnly = localOnly;
			registered[key] = reg;
		}

		public bool HasKey(string key)
		{
			return saved.bundles.ContainsKey(key);
		}

		/// <summary>
		/// -1 for a key that was never saved.
		/// </summary>
		public int GetKeyVersion(string key)
		{
			MementoBundle bundle;
			if (!saved.bundles.TryGetValue(key, out bundle))
				return -1;
			return bundle.version;
		}

		/// <summary>
		/// The live object of a key loaded or saved before, or the saved object, or, for a key not
		/// saved yet, the object registered under it (or a new one).
		/// </summary>
		public T Load<T>(string key, bool localOnly = false) where T : class, new()
		{
			Registration reg;
			bool isRegistered = registered.TryGetValue(key, out reg) && reg.obj is T;
			MementoBundle bundle;
			if (saved.bundles.TryGetValue(key, out bundle) && !(isRegistered && live.Contains(key)))
			{
				T obj = FromXml<T>(bundle.data);
				Register<T>(key, obj, bundle.version, localOnly);
				live.Add(key);
				return obj;
			}

			if (isRegistered)
				return (T)reg.obj;

			T fresh = new T();
			Register<T>(key, fresh, 0, localOnly);
			return fresh;
		}

		public void DeleteAll()
		{
			registered.Clear();
			live.Clear();
			saved = new SaveData();
		}

		public void SetMetadata(string key, object value)
		{
			saved.metadata[key] = value;
		}

		public void DeleteKey(string key)
		{
			registered.Remove(key);
			live.Remove(key);
			saved.bundles.Remove(key);
		}

		public int GetSavedABVersion()
		{
			MementoBundle bundle;
			if (!saved.bundles.TryGetValue(AB_Version.AB_KEY, out bundle))
				return 0;
			return FromXml<AB_Version>(bundle.data).version;
		}

		// Cloud save
		// =============================================================================================================

		public void EnableCloudSave(bool enable)
		{
			cloudSave = enable;
		}

		bool CloudAvailable()
		{
			return cloudSave && gameServices.GetPublicInterface().IsSignedIn();
		}

		void SaveToCloud()
		{
			if (!CloudAvailable() || cloudSaveInFlight)
				return;

			// Local-only keys (settings) stay on this device.
			SaveData cloudData = new SaveData();
			foreach (KeyValuePair<string, MementoBundle> kvp in saved.bundles)
			{
				Registration reg;
				if (!registered.TryGetValue(kvp.Key, out reg) || !reg.localOnly)
					cloudData.bundles[kvp.Key] = kvp.Value;
			}
			foreach (KeyValuePair<string, object> kvp in saved.metadata)
				cloudData.metadata[kvp.Key] = kvp.Value;

			cloudSaveInFlight = true;
			gameServices.SaveGameState(gameMetrics != null ? gameMetrics.GetPlayTime() : TimeSpan.Zero, ToXml(cloudData));
		}

		public void GameCenterSaveComplete()
		{
			cloudSaveInFlight = false;
		}

		/// <summary>
		/// Asks for the cloud copy after a sign-in; it arrives at LoadGameStateFromCloud or
		/// CloudGameStateNotFound.
		/// </summary>
		public void RequestCloudGameState()
		{
			if (CloudAvailable())
				gameServices.LoadGameStateAsync();
		}

		public void CloudGameStateNotFound()
		{
			SaveToCloud();
		}

		public void SetResolveCloudConflict(Action<SerializableDictionary<string, object>, SerializableDictionary<string, object>> callback)
		{
			resolveCloudConflict = callback;
		}

		/// <summary>
		/// A cloud copy whose metadata (wallet, features) differs from the local one is a conflict
		/// for the player to resolve, shown with the local and remote metadata.
		/// </summary>
		public void LoadGameStateFromCloud(long playtime, string data)
		{
			SaveData remote = FromXml<SaveData>(data);
			if (SameMetadata(saved.metadata, remote.metadata))
				return;

			remoteData = remote;
			if (resolveCloudConflict != null)
				resolveCloudConflict(saved.metadata, remote.metadata);
		}

		static bool SameMetadata(SerializableDictionary<string, object> local, SerializableDictionary<string, object> remote)
		{
			foreach (string key in new string[] { "gems", "coins", "features" })
			{
				object l, r;
				local.TryGetValue(key, out l);
				remote.TryGetValue(key, out r);
				if (!object.Equals(l, r))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the cloud copy into the save file, and into the objects registered here: each
		/// takes the state of its key's cloud copy in place, so whoever holds it goes on from it.
		/// The saved copy is the key's state again, for whoever loads it anew.
		/// </summary>
		public void CloudConflictResolveRemote()
		{
			if (remoteData == null)
				return;
			foreach (KeyValuePair<string, MementoBundle> kvp in remoteData.bundles)
			{
				saved.bundles[kvp.Key] = kvp.Value;
				live.Remove(kvp.Key);
				Registration reg;
				if (registered.TryGetValue(kvp.Key, out reg))
				{
					object cloud = new XmlSerializer(reg.obj.GetType()).Deserialize(new StringReader(kvp.Value.data));
					foreach (FieldInfo f in reg.obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						f.SetValue(reg.obj, f.GetValue(cloud));
					reg.version = kvp.Value.version;
				}
			}
			foreach (KeyValuePair<string, object> kvp in remoteData.metadata)
				saved.metadata[kvp.Key] = kvp.Value;
			remoteData = null;
			File.WriteAllText(SavePath(), ToXml(saved));
		}

		/// <summary>
		/// Keeps the local state and overwrites the cloud copy with it.
		/// </summary>
		public void CloudConflictResolveLocal()
		{
			remoteData = null;
			SaveToCloud();
		}

		// XML
		// =============================================================================================================

		static string ToXml(object obj)
		{
			// No XML declaration: the text is kept in strings and in a UTF-8 file, never as UTF-16.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			settings.Indent = true;
			using (StringWriter writer = new StringWriter())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
					new XmlSerializer(obj.GetType()).Serialize(xmlWriter, obj);
				return writer.ToString();
			}
		}

		static T FromXml<T>(string xml)
		{
			using (StringReader reader = new StringReader(xml))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}
	}
}
