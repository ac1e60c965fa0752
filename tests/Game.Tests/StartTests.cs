using TaldeDex;
using UnityEngine;
using Xunit;

public class StartTests
{
	// J38: what was saved comes back after a restart of the program on the same folder.
	[Fact]
	public void SavedStateSurvivesARestart()
	{
		string folder = Play.NewDataFolder();
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Services.GetInstance().GetStore().AddVC("coins", 321, "test");
			UnityStandIn.Engine.SendApplicationQuit();
		}), folder);
		Isolated.Run((System.Action<string>)(f => {
			Play.Start(f);
			Assert.Equal(321, Services.GetInstance().GetStore().GetVCCount("coins"));
		}), folder);
	}

	// J41: a local override reaches the store through CommitLocalOverrides.
	[Fact]
	public void LocalOverrideChangesTheStoreValue()
	{
		Isolated.Run((System.Action)(() => {
			Play.Start();
			GameObject go = new GameObject("overrides");
			go.SetActive(false);
			go.AddComponent<LocalOverrideParams>().awakeCostBomber = 1234;
			go.SetActive(true);
			Assert.Equal(1234, Services.GetInstance().GetStore().GetProductListing("timer.awake_bomber").price);
		}));
	}
}
