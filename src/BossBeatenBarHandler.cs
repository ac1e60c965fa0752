/*
 * Writes the level's total scaled distance to the boss into a text label once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBeatenBarHandler : MonoBehaviour {
	
	[SerializeField] private Text number;
	
    void Start (){
        number.text = Singleton<LevelInfo>.GetInstance().TotalScaledDistanceToBoss().ToString();
    }
	
}
