/*
 * Asks for a seed code in a localized input dialog. On Ok it regenerates the level with a valid
 * code or shows a localized error. Other exit states do nothing.
 */
using TaldeDex;
using UnityEngine;

public class SeedDialogButton : MonoBehaviour {
	private const string DIALOG_TEXT_ID = "SEED_DIALOG_TEXT";
	private const string DIALOG_ERROR_ID = "SEED_ERROR_TEXT";

	private UIWidgetMaker widgetMaker;
	private LevelGenerator generator;

	private void Awake() {
		this.widgetMaker = Singleton<UIWidgetMaker>.GetInstance();
		this.generator = FindObjectOfType<LevelGenerator>();
	}

	public void OnButton() {
		this.widgetMaker.MakeInputDialog(Services.GetInstance().GetI18NSupport().LocalizeString(DIALOG_TEXT_ID),
				new DialogController.Callback(this.ProcessDialog));
	}

	public void ProcessDialog(DialogController.ExitState state, string inputString) {
		if (state == DialogController.ExitState.Ok) {
			// A separate generator only checks that the string is an accepted seed code; the level
			// generator gets the raw string.
			RandomGenerator baseRandom = new RandomGenerator(1, 1);
			if (baseRandom.SetSeedCode(inputString)) {
				this.generator.GenerateWithSeed(inputString);
			} else {
				this.widgetMaker.MakeDialog(Services.GetInstance().GetI18NSupport().LocalizeString(DIALOG_ERROR_ID),
						null, false);
			}
		}
	}
}
