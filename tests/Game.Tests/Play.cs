// Test helpers: start the game as the host does, run frames, and fail on a script exception.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;
using Xunit;

public static class Play
{
	public static readonly List<Exception> Errors = new List<Exception>();

	public static string NewDataFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// Starts the program on a data folder (a new one if none) and runs until Services are ready.
	public static string Start(string folder = null)
	{
		folder = folder ?? NewDataFolder();
		Engine.ExceptionLogged += Errors.Add;
		Program.Start(folder);
		Until(() => TaldeDex.Services.FullInitReady());
		return folder;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) {
			Engine.Tick(Program.FrameTime);
			NoErrors();
		}
	}

	public static void Until(Func<bool> condition, int maxFrames = 2000)
	{
		for (int i = 0; !condition(); i++) {
			Assert.True(i < maxFrames, "condition not reached in " + maxFrames + " frames");
			Frames(1);
		}
	}

	public static void NoErrors()
	{
		if (Errors.Count > 0) {
			throw new Exception("script exception", Errors[0]);
		}
	}
}
