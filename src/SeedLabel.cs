/*
 * Writes the current zone number and seed code from LevelInfo into the label, or clears it.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class SeedLabel : MonoBehaviour {
	private LevelInfo info;
	private Text label;

	private void Awake() {
		this.info = Singleton<LevelInfo>.GetInstance();
		this.label = GetComponent<Text>();
	}
	
	public void ShowSeed() {
		this.label.text = string.Format("Zone '{0}' - Seed '{1}'", this.info.GetLevelNbr(), this.info.random.GetSeedCode());
	}

	public void HideSeed() {
		this.label.text = string.Empty;
	}
}
