using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

namespace TaldeDex.Internal
{
	/// <summary>
	/// Localised strings from the table that ships with the game (a JSON object of id to text).
	/// Texts that the game formats keep their {0}.. placeholders.
	/// </summary>
	class I18NSupport : II18NSupport
	{
		const string STRINGS_FILE = "strings.json";

		Dictionary<string, object> strings;

		public I18NSupport()
		{
			using (Stream stream = typeof(I18NSupport).Assembly.GetManifestResourceStream(STRINGS_FILE))
			using (StreamReader reader = new StreamReader(stream))
			{
				strings = (Dictionary<string, object>)Json.Deserialize(reader.ReadToEnd());
			}
		}

		public string LocalizeString(string id)
		{
			object text;
			if (strings.TryGetValue(id, out text))
				return (string)text;
			return id;
		}

		public void LocalizeGameObject(GameObject go)
		{
			foreach (Text text in go.GetComponentsInChildren<Text>(true))
				text.text = LocalizeString(text.text);
		}
	}
}
