/*
 * Shows the description of the selector's current item, or the localized unlock prompt when that
 * item is Unavailable. Update polls the selector and rewrites the label only when the selected
 * item or its state changes.
 */
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class FloydDescription : MonoBehaviour {
	private FloydSelector floydSelector;
	[SerializeField]
	private Text floydDescriptionLabel;
    private FloydSelection lastSelected;
    private FloydSelection.FloydState lastState = FloydSelection.FloydState.Unavailable;
    private const string EMPTY = "";

    private string playMore = "PLAY_TO_UNLOCK";


    private void Start() {
		this.floydSelector = Singleton<FloydSelector>.GetInstance();
        // The key is swapped for its localized text once, so later label updates reuse it.
        playMore = TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(playMore);
	}

    private void Update() {
        
        // lastSelected starts null, so the first Update with a selection always fills the label.
        if (this.lastSelected != this.floydSelector.currentSelected || this.lastState != this.floydSelector.currentSelected.state)  {
            this.lastSelected = floydSelector.currentSelected;
            lastState = this.floydSelector.currentSelected.state;
            this.ForceUpdateLabel();
        }
    }

    public void ForceUpdateLabel() {
        if (this.floydSelector.currentSelected.state == FloydSelection.FloydState.Unavailable) {
            this.floydDescriptionLabel.text = this.playMore;
        }
        else {
            this.floydDescriptionLabel.text = this.floydSelector.currentSelected != null ? this.floydSelector.currentSelected.floydDescription : string.Empty;
        }
    }
}
