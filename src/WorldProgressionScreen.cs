/*
 * Shows the world map. Each entry in worlds shows its active or blocked sprite depending on
 * whether RecorderOfWorlds reports that index as visited. The you-are-here marker appears only
 * when ingame is set and the index matches the last world played. Start makes Destroy the back-key
 * action and OnDestroy restores the previous one.
 */
using UnityEngine;

public class WorldProgressionScreen: ScreenController
{
	public bool ingame;
	
	[System.Serializable]
	public struct WorldSprite
	{
		public GameObject activeSprite;
		public GameObject blockedSprite;
		public GameObject youAreHereObject;
	}
	
	public WorldSprite[] worlds;
	
	private System.Action previousAction;

	protected override void Start ()
	{
		base.Start();
		previousAction = TaldeDex.Services.GetInstance().GetBackKeyAction();
		TaldeDex.Services.GetInstance().SetBackKeyAction(Destroy);
		
		SetupWorldProgressionScreen();
		// Opening the map resets the new-worlds counter.
		Singleton<RecorderOfWorlds>.GetInstance().ResetNewWorldsCounter();
	}
	
	private void SetupWorldProgressionScreen()
	{
		RecorderOfWorlds instance = Singleton<RecorderOfWorlds>.GetInstance();

		for(int i = 0; i < worlds.Length; i++)
		{
			bool unblocked = instance.WorldWasVisited(i);
			worlds[i].activeSprite.SetActive(unblocked);
			worlds[i].blockedSprite.SetActive(!unblocked);
			worlds[i].youAreHereObject.SetActive(ingame == true && instance.GetLastWorldPlayed()==i);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		TaldeDex.Services.GetInstance().SetBackKeyAction(previousAction);
	}
}
