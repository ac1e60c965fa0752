/*
 * Shows either the available or the locked root of a single preview, depending on whether
 * RecorderOfWorlds reports its configured world index as visited.
 */
using UnityEngine;

public class WorldSelectorWorldPreview : MonoBehaviour 
{
	[SerializeField]
	private GameObject availableRoot;
	[SerializeField]
	private GameObject lockedRoot;
	[SerializeField]
	private int world = -1;
	
	private void Start () 
	{
		bool visited = Singleton<RecorderOfWorlds>.GetInstance().WorldWasVisited(this.world);
		availableRoot.SetActive(visited);
		lockedRoot.SetActive(!visited);
	}
}
