/*
 * Holds a boss's design settings: category, appearance probability and the steps-to-boss values.
 * Each frame it feeds the shared BossLifeUI with the summed health of every Alive under the boss.
 * It also places the bar at the boss's viewport position, read from the camera under
 * CameraManager.
 */
using UnityEngine;
using TaldeDex;

public class BossLife : MonoBehaviour {
	public enum Categories{
		COMMON,
		RARE,
		EPIC,
		LEGENDARY
	}

	[SerializeField]
	private Transform 		uiPosition;

	[SerializeField]
	private bool 			hideLifeBar;
	[SerializeField]
	private Categories 		category;

	private Alive[] 		alives;

	private Camera 			localCamera;
	private BossLifeUI 		bossLifeUI;

	/* ---------------------------------------
	 * GAMEDESIGN VARIABLES
	 */

	[GameDesignParam("MOBS", Help = "Probability of this boss to appear.")]
	[SerializeField]
	private float probability = 1f;

	[GameDesignParam("MOBS", Help = "Initial value of the steps to boss calculation.")]
	[SerializeField]
	private int stepsToBossInit = 100;

	[GameDesignParam("MOBS", Help = "Increment of the steps to boss between levels.")]
	[SerializeField]
	private int stepsToBossInc = 10;

	[GameDesignParam("MOBS", Help = "Limit of the steps to boss counter.")]
	[SerializeField]
	private int stepsToBossCap = 200;

	#region Public methods
    public bool HideLifeBar => hideLifeBar;

	public Categories GetCategory(){
		return category;
	}
	
	public float GetProbability(){
		return probability;
	}
	
	public int GetStepsToBossInit(){
		return stepsToBossInit;
	}
	
	public int GetStepsToBossInc(){
		return stepsToBossInc;
	}
	
	public int GetStepsToBossCap(){
		return stepsToBossCap;
	}
	#endregion

	// Use this for initialization
	void Start () {
		bossLifeUI = FindObjectOfType<BossLifeUI>();
		// Collected once in Start, so Alive components added later are not counted.
		alives = GetComponentsInChildren<Alive>();
		localCamera = Singleton<CameraManager>.GetInstance().GetComponentInChildren<Camera>();
	}

    // Update is called once per frame
    void Update () {
		float max = 0f;
		float current = 0f;
		// Example: parts with life 10 and 5 and current health 4.2 and 5 give current 9.2 and max
		// 15. After rounding up, the bar shows 10 of 15. Max uses the unscaled life.
		foreach( Alive alive in alives ) {
			max += alive.life;
			current += alive.GetCurrentLife();
		}

		bossLifeUI.life = Mathf.CeilToInt(current);
		bossLifeUI.maxLife = Mathf.CeilToInt(max);

		UpdateUIPosition();
	}

	void UpdateUIPosition(){
		// With no uiPosition set, the bar follows the boss's own transform.
		Vector3 pos = ( uiPosition == null) ? this.transform.position : uiPosition.position;
		Vector3 vpp = localCamera.WorldToViewportPoint(pos);
		bossLifeUI.UpdatePosition(vpp);
	}
}
