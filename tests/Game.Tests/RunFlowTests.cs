using System.Collections.Generic;
using System.Reflection;
using TaldeDex;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

public class RunFlowTests
{
	// J08: killing the end ball ends the zone: its clip throws the dummy, the transition screen
	// counts the bonuses, rates the zone, pays the coin bonus and, tapped, jumps into the next zone.
	[Fact]
	public void J08_FinishesAZone()
	{
		Isolated.Run((System.Action)(() => {
			StartRun();
			IStore store = Services.GetInstance().GetStore();
			int coins = store.GetVCCount("coins");
			List<string> events = new List<string>();
			EventDispatcher.onEndBallKilled += () => events.Add("endball");
			EventDispatcher.onLevelQualified += rank => events.Add("rank " + rank);
			EventDispatcher.onNewLevel += () => events.Add("new level");

			Object.FindObjectOfType<EndBall>().Kill(true);
			Object.FindObjectOfType<EndBallAnimation>().ThrowAvatar();
			Play.Until(() => Object.FindObjectOfType<EndLevelTransition>() != null);
			EndLevelTransition screen = Object.FindObjectOfType<EndLevelTransition>();
			Play.Frames(1);
			int timeLeft = Singleton<DeathTimer>.GetInstance().GetTimeLeft();
			screen.OnShowScores();
			screen.StartProgressToBossUpdate();
			Play.Until(() => store.GetVCCount("coins") != coins);
			screen.OnRankAnimationReady();
			screen.GenerateLevel();
			Play.Frames(5);
			screen.OnPointerClick(null);
			Play.Until(() => screen == null && Avatar.GetInputControlledAvatar() != null);

			Assert.Equal(new[] { "endball", "rank S", "new level" }, events);
			int bonus = (timeLeft * 1000 + 4 * 1000 + 1 * 100 + 1299) / 1300 + Singleton<LevelInfo>.GetInstance().GetZoneNumber() * 200;
			Assert.Equal(coins + bonus, store.GetVCCount("coins"));
			Assert.Equal(2, Singleton<LevelInfo>.GetInstance().GetFixedLevelNumber());
		}));
	}

	// Starts the program, plays the centred floyd and taps the tutorial sign away.
	static Avatar StartRun()
	{
		Play.Start();
		Play.Until(Player.MainMenuReady);
		Singleton<FloydSelector>.GetInstance().SelectCurrent();
		Play.Until(() => Avatar.GetInputControlledAvatar() != null);
		Assert.True(Player.TapTutorialSign());
		Play.Frames(1);
		return Avatar.GetInputControlledAvatar();
	}
}
