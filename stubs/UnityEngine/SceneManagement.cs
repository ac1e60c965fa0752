// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// UnityEngine.SceneManagement. Scenes are not assets here: loading one destroys every object not
// kept by DontDestroyOnLoad, makes the scene active and has the host's builder
// (UnityStandIn.Engine.SceneBuilder) create its objects, then raises sceneLoaded. As in Unity, the
// load happens at the start of the next frame.
using UnityEngine.Events;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
	}

	public struct Scene
	{
		private readonly string m_Name;

		internal Scene(string name)
		{
			m_Name = name;
		}

		public string name { get { return m_Name ?? ""; } }
	}

	public static class SceneManager
	{
		internal static Scene s_ActiveScene = new Scene("");

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return s_ActiveScene;
		}

		public static void LoadScene(string sceneName)
		{
			Engine.QueueSceneLoad(sceneName, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.QueueSceneLoad(sceneName, operation);
			return operation;
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null)
				return;
			foreach (UnityAction<Scene, LoadSceneMode> call in handler.GetInvocationList())
			{
				try
				{
					call(scene, mode);
				}
				catch (System.Exception e)
				{
					Engine.LogException(e);
				}
			}
		}
	}
}
