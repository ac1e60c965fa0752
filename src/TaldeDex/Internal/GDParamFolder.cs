/*
 * A MonoBehaviour whose OnFolderClick has an empty body, so calling it does nothing.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	public class GDParamFolder : MonoBehaviour {
		
		public void OnFolderClick() {
		}

	}
}
