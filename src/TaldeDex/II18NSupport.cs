using UnityEngine;

namespace TaldeDex
{
	public interface II18NSupport
	{
		/// <summary>
		/// The text for a string id; an unknown id comes back as itself.
		/// </summary>
		string LocalizeString(string id);

		/// <summary>
		/// Replaces each Text under the object, whose text is a string id, with its localized text.
		/// </summary>
		void LocalizeGameObject(GameObject go);
	}
}
