/*
 * Creates a single persistent handler that waits for a named scene to become active, then builds
 * the post-transition screen and removes itself. A request with an empty scene name, or made while
 * a handler is still pending, returns false.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class PostSceneTransitionScreenHandler : MonoBehaviour
{
	private string sceneName = string.Empty;

	private static PostSceneTransitionScreenHandler currentHandler = null;

	public static GameObject PostStransitionScreenGO
	{
		get;
		private set;
	}

	public static bool MakePostSceneTransitionScreen(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName) || currentHandler != null)
		{
			return false;
		}
		GameObject gameObject = new GameObject("PostSceneTransitionScreenHandler");
		currentHandler = gameObject.AddComponent<PostSceneTransitionScreenHandler>();
		currentHandler.sceneName = sceneName;
		// Kept across scene loads so it survives into the scene it is waiting for.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		return true;
	}

	private void Update()
	{
		if (SceneManager.GetActiveScene().name == sceneName)
		{
			base.enabled = false;
			// Clearing the static slot lets a new transition be requested.
			currentHandler = null;
			if (Singleton<UIWidgetMaker>.GetInstance() != null)
			{
				PostStransitionScreenGO = Singleton<UIWidgetMaker>.GetInstance().MakeSceneTransitionPostScreen();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
