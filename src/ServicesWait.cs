using System.Collections;
using System.Collections.Generic;
using TaldeDex;
using UnityEngine;

/* Editor-Only script that gets added to the first scene to prevent it from loading before services are ready (Awake() destroys it on a non-editor run). */
public class ServicesWait: MonoBehaviour {

	[SerializeField]
	private string[] ignoredObjects;
	private GameObject[] rootObjects;
	private bool[] activeRootObjects;

	private HashSet<string> ignoredObjectsSet;

	/// <summary>
	/// Outside the editor, or once services are ready, nothing is held back.
	/// </summary>
	private void Awake() {
		if (!Application.isEditor || Services.GetInstance().AllInitReady) {
			Destroy(gameObject);
			return;
		}
		ignoredObjectsSet = new HashSet<string>(ignoredObjects);

		// FindObjectsOfType returns only active objects. The flags record which roots were turned
		// off here, so only those are turned back on.
		this.rootObjects = FindObjectsOfType<GameObject>();
		this.activeRootObjects = new bool[rootObjects.Length];
		for (var i = 0; i < rootObjects.Length; ++i) {
			// If this object's own root were deactivated the coroutine could not run, so its name
			// belongs in ignoredObjects.
			if(!ignoredObjectsSet.Contains(rootObjects[i].name)) {
				if (rootObjects[i].transform.parent == null && rootObjects[i].activeSelf) {
					rootObjects[i].SetActive(false);
					activeRootObjects[i] = true;
				}
			}
		}

		StartCoroutine(WaitForServices());
	}

	private IEnumerator WaitForServices() {
		// Skips one frame before waiting for service init.
		yield return null;
		yield return TaldeDex.Services.WaitForInit();
		for (var i = 0; i < rootObjects.Length; ++i) {
			if (activeRootObjects[i]) {
				rootObjects[i].SetActive(true);
			}
		}
		Destroy(gameObject);
	}
}
