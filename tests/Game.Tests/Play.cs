// Test helpers: start the game as the host does, run frames, fail on a script exception, play
// the player's common steps, and give the platform's answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TaldeDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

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

	// ---- the player's common steps ----

	public static void MainMenu(string folder = null)
	{
		Start(folder);
		Until(Player.MainMenuReady);
	}

	// Starts the program, plays the centred floyd and taps the tutorial sign away.
	public static Avatar StartRun(string folder = null)
	{
		MainMenu(folder);
		Singleton<FloydSelector>.GetInstance().SelectCurrent();
		Until(() => Avatar.GetInputControlledAvatar() != null);
		Assert.True(Player.TapTutorialSign());
		Frames(1);
		return Avatar.GetInputControlledAvatar();
	}

	// Starts the program and goes to the album (Loading's default scene, kept for the next starts:
	// as once the tutorial has made the album the first scene).
	public static void StartInAlbum(string folder = null)
	{
		Start(folder);
		Loading.SetDefaultScene("album");
		Until(() => SceneManager.GetActiveScene().name == "album");
		Frames(5);
	}

	// A tap on a button of the scene, found by its name.
	public static void Tap(string button)
	{
		GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	// Opens the packs of the pack screens as the player does: a swipe over each pack, then the claim
	// button, until the screens close or a level-up screen holds them.
	public static void OpenPacks()
	{
		Until(() => Object.FindObjectOfType<StickerEyeCandyOpenerScreen>() != null);
		while (true) {
			StickerPackArt art = null;
			Until(() => Object.FindObjectOfType<StickerEyeCandyOpenerScreen>() == null || (art = Object.FindObjectOfType<StickerPackArt>()) != null
				|| Object.FindObjectOfType<LevelUpScreen>() != null);
			if (art == null) {
				break;
			}
			StickerEyeCandyOpenerScreen screen = art.GetComponentInParent<StickerEyeCandyOpenerScreen>();
			// The engine enters the pack's idle state when its intro animation ends.
			ScriptableObject.CreateInstance<StickerPackAnimSwitch>().OnStateEnter(art.animator, new AnimatorStateInfo(), 0);
			Frames(5);
			PointerEventData swipe = new PointerEventData(EventSystem.current);
			swipe.position = Vector2.zero;
			screen.OnPointerDown(swipe);
			swipe.position = new Vector2(Screen.width, 0);
			screen.OnDrag(swipe);
			Until(() => art.opened);
			Button claim = (Button)typeof(StickerEyeCandyOpenerScreen).GetField("claimButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
			Until(() => claim.image.raycastTarget);
			Frames(1);
			screen.SaveStickers();
			// The pool gives the next pack the same art, put back unopened.
			Until(() => screen == null || !art.opened || screen.GetComponentInChildren<StickerPackArt>() != art);
		}
	}

	// ---- the platform's answers ----

	// A platform callback, called by name as the native side does.
	public static void Native(string method, params object[] args)
	{
		typeof(PlatformServices).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(Object.FindObjectOfType<PlatformServices>(), args);
	}

	// The platform store lists a real-money product.
	public static void Listing(string sku)
	{
		Native("SendProductListing", "{\"sku\":\"" + sku + "\",\"displayPrice\":\"$4.99\",\"price\":4.99,\"currency\":\"USD\"}");
	}

	// The platform store completes a real-money purchase.
	public static void Pay(string sku)
	{
		Native("SendProductActivation", "{\"sku\":\"" + sku + "\",\"active\":true,\"orderId\":\"1\",\"storeName\":\"test\"}");
		Native("SendPurchaseSuccess", sku);
	}
}
