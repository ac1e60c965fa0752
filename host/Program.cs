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
		string folder = System.IO.Path.GetFullPath(data);
		bool saved = System.IO.Directory.Exists(folder) && System.IO.Directory.GetFiles(folder).Length > 0;
		Console.WriteLine("[Host] data folder " + folder + (saved ? " (saved state found)" : " (new)"));
		Start(folder);
		PrintEvents();
		ScreenWatch watch = new ScreenWatch();
		bool menu = false, played = false;
		int frames = 0, runFrames = 0;
		for (; frames * FrameTime < seconds && !Engine.QuitRequested; frames++) {
			Engine.Tick(FrameTime);
			watch.Report();
			if (!menu && Player.MainMenuReady()) {
				menu = true;
				PrintMenu();
			}
			if (play >= 0 && !played && Player.MainMenuReady() && !Player.AnswerPopups()) {
				played = Player.StartRun((AvatarSpawner.FloydKind)play);
			} else if (played && Avatar.GetInputControlledAvatar() != null) {
				Player.Act(runFrames++);
			} else if (played) {
				Player.ChooseWorld();
			}
		}
		Avatar avatar = Avatar.GetInputControlledAvatar();
		if (avatar != null) {
			Console.WriteLine("[Host] " + avatar.floydKind + " at z " + avatar.transform.position.z + ", score " + Singleton<ScoreBag>.GetInstance().Score
				+ ", time left " + Singleton<DeathTimer>.GetInstance().GetTimeLeft() + ", enemies spawned " + enemies + ", power shots " + powerShots);
		}
		Engine.SendApplicationQuit();
		Console.WriteLine("[Host] stopped after " + frames + " frames");
		return 0;
	}

	// What the main menu shows: the wallet and the floyds awake.
	static void PrintMenu()
	{
		TaldeDex.IStore store = TaldeDex.Services.GetInstance().GetStore();
		List<string> awake = new List<string>();
		foreach (FloydSelection bubble in Singleton<FloydSelector>.GetInstance().GetComponentsInChildren<FloydSelection>()) {
			if (bubble.IsAvailable()) {
				awake.Add(bubble.floyd + " (" + bubble.timer.RemainingRounds() + " rounds)");
			}
		}
		Console.WriteLine("[Host] main menu: coins " + store.GetVCCount("coins") + ", gems " + store.GetVCCount("gems") + ", floyds awake: " + string.Join(", ", awake));
	}

	// Unity's part at launch: the data folder, the scene builder, the project's script execution
	// order (a pooled object's PoolHandler starts it before its scripts move it), and the first scene.
	public static void Start(string dataFolder)
	{
		Engine.Reset();
		Engine.PersistentDataPath = dataFolder;
		Engine.SceneBuilder = Scenes.Build;
		Engine.SetExecutionOrder(typeof(PoolHandler), -100);
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Host] scene loaded: " + scene.name);
		SceneManager.LoadScene(Scenes.First);
		Engine.Tick(FrameTime);
	}

	static int enemies, powerShots;

	// Prints the game's main events as they happen.
	static void PrintEvents()
	{
		EventDispatcher.onAvatarSelected += () => Console.WriteLine("[Game] floyd selected");
		EventDispatcher.onNewControlledAvatar += a => Console.WriteLine("[Game] playing " + a.floydKind + " at " + a.transform.position);
		EventDispatcher.onLevelGenerated += type => Console.WriteLine("[Game] level generated, type " + type + ", zone " + Singleton<LevelInfo>.GetInstance().GetZoneNumber());
		EventDispatcher.onPlayerFirstMove += () => Console.WriteLine("[Game] first move");
		EventDispatcher.onEnemySpawned += mob => enemies++;
		EventDispatcher.onShootPowerShot += full => powerShots++;
		EventDispatcher.onEnemyKilled += mob => Console.WriteLine("[Game] enemy killed: " + mob.name);
		EventDispatcher.onPlayerDie += () => Console.WriteLine("[Game] the player died at z " + Avatar.GetInputControlledAvatar().transform.position.z);
		EventDispatcher.onEndRewind += () => Console.WriteLine("[Game] rewound");
		EventDispatcher.onEndBallKilled += () => Console.WriteLine("[Game] zone finished");
		EventDispatcher.onGameOver += () => Console.WriteLine("[Game] game over");
		EventDispatcher.onNewFloydAvailable += () => Console.WriteLine("[Game] new floyd available");
		EventDispatcher.onPopupOpen += (name, screen) => Console.WriteLine("[Game] popup open: " + name);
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
