/*
 * In Awake, overwrites the probability of each Dropper drop with a design value. The value is
 * chosen by matching the drop's prefab against the prefab fields here. RemoteGameDesign processes
 * this instance's parameters first. Drop is a class, so setting drop.probability inside the
 * foreach changes the Dropper's own entries.
 */
using UnityEngine;

using TaldeDex;

[RequireComponent(typeof(Dropper))]
public class DropProbs : MonoBehaviour {

    /// <summary>
    /// Defaults to 0, so coin1 never drops unless a value is set in the inspector or through the
    /// design parameters.
    /// </summary>
    [GameDesignParam("MOBS", Help="Probability for coin1 drop.")]
	[SerializeField]
	private float coin1Prob = 0;

	[SerializeField]
	private GameObject burger = null;
	[SerializeField]
	private GameObject cherry = null;
	[SerializeField]
	private GameObject martini = null;
	[SerializeField]
	private GameObject coin1 = null;
	[SerializeField]
	private GameObject coin10 = null;
	[SerializeField]
	private GameObject coinBag = null;
	[SerializeField]
	private GameObject liquidTime = null;
	[SerializeField]
	private GameObject moebiusTime = null;
	[SerializeField]
	private GameObject plutonium = null;
	[SerializeField]
	private GameObject freeRun = null;

	[GameDesignParam("MOBS", Help="Probability for burguer drop.")]
	[SerializeField]
	private float burgerProb = 0.01f;
	[GameDesignParam("MOBS", Help="Probability for cherry drop.")]
	[SerializeField]
	private float cherryProb = 0.01f;
	[GameDesignParam("MOBS", Help="Probability for martini drop.")]
	[SerializeField]
	private float martiniProb = 0.01f;

	[GameDesignParam("MOBS", Help="Probability for coin10 drop.")]
	[SerializeField]
	private float coin10Prob = 0.01f;
	[GameDesignParam("MOBS", Help="Probability for coin bag drop.")]
	[SerializeField]
	private float coinBagProb = 0.005f;
	[GameDesignParam("MOBS", Help="Probability for liquid time drop.")]
	[SerializeField]
	private float liquidTimeProb = 0.005f;
	[GameDesignParam("MOBS", Help="Probability for moebius time drop.")]
	[SerializeField]
	private float moebiusTimeProb = 0.01f;
	[GameDesignParam("MOBS", Help="Probability for free run drop.")]
	[SerializeField]
	private float freeRunProb = 0.005f;
	[GameDesignParam("MOBS", Help="Probability for plutonium.")]
	[SerializeField]
	private float plutoniumProb = 0.005f;

	[GameDesignParam("MOBS", Help="Probability for none drop.")]
	[SerializeField]
	private float noneProb = 0.9f;

    void Awake(){
	
		RemoteGameDesign.ProcessInstanceParams(this);

		foreach( Dropper.Drop drop in GetComponent<Dropper>().drops ) {
			if( drop.prefab == null ) {
				// The empty slot is the "nothing" outcome. In Dropper's single-drop mode the
				// values act as weights. For example, burger 0.01 against none 0.9 gives the
				// burger a chance of 0.01 / 0.91, about 1.1 percent.
				drop.probability = noneProb;
			} else if( burger == drop.prefab ) {
				drop.probability = burgerProb;
			} else if( cherry == drop.prefab ) {
				drop.probability = cherryProb;
			} else if( martini == drop.prefab ) {
				drop.probability = martiniProb;
			} else if( coin1 == drop.prefab ) {
				drop.probability = coin1Prob;
			} else if( coin10 == drop.prefab ) {
				drop.probability = coin10Prob;
			} else if( coinBag == drop.prefab ) {
				drop.probability = coinBagProb;
			} else if( liquidTime == drop.prefab ) {
				drop.probability = liquidTimeProb;
			} else if( moebiusTime == drop.prefab ) {
				drop.probability = moebiusTimeProb;
			} else if ( freeRun == drop.prefab ) {
				drop.probability = freeRunProb;
			} else if ( plutonium == drop.prefab ) {
				drop.probability = plutoniumProb;
			} else {
				// A drop whose prefab matches none of the fields above also gets noneProb,
				// the same as a drop with no prefab.
				drop.probability = noneProb;
			}
		}
	}
}
