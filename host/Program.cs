// The start: does Unity's part and no more. It sets the data folder, builds the first scene
// ("Loading"), runs the frame loop at a fixed step and builds each scene the game loads. It prints
// the game's log, the scenes loaded and the screens made.
//   dotnet run --project host -- [--data <folder>] [--seconds <n>] [--play <floyd number>]
// --play plays the player's part once the main menu is up: it picks that floyd and starts a run.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

public static class Program
{
	public const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string data = "savedata";
		float seconds = 30f;
		int play = -1;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--data": data = args[i + 1]; break;
			case "--seconds": seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
			case "--play": play = int.Parse(args[i + 1]); break;
			default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
			}
		}
		Start(System.IO.Path.GetFullPath(data));
		ScreenWatch watch = new ScreenWatch();
		bool played = false;
		int frames = 0;
		for (; frames * FrameTime < seconds && !Engine.QuitRequested; frames++) {
			Engine.Tick(FrameTime);
			watch.Report();
			if (play >= 0 && !played && Player.MainMenuReady()) {
				played = Player.StartRun((AvatarSpawner.FloydKind)play);
			}
		}
		Engine.SendApplicationQuit();
		Console.WriteLine("[Host] stopped after " + frames + " frames");
		return 0;
	}

	// Unity's part at launch: the data folder, the scene builder, and the first scene.
	public static void Start(string dataFolder)
	{
		Engine.Reset();
		Engine.PersistentDataPath = dataFolder;
		Engine.SceneBuilder = Scenes.Build;
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Host] scene loaded: " + scene.name);
		SceneManager.LoadScene(Scenes.First);
		Engine.Tick(FrameTime);
	}

	// Prints each screen the game makes (a copy of a screen prefab).
	class ScreenWatch
	{
		readonly HashSet<int> seen = new HashSet<int>();

		public void Report()
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
				if (go.name.EndsWith("(Clone)") && Scenes.IsScreen(go.name) && seen.Add(go.GetInstanceID())) {
					Console.WriteLine("[Host] screen made: " + go.name);
				}
			}
		}
	}
}
