/*
 * Reveals a dialog string one character at a time in a UI Text, but only once the linked
 * CanadianMovement reports that its move has finished. Open sets the target text. Update then
 * shows the canvas group and appends characters on unscaled time, and FoceComplete jumps straight
 * to the full text. IsCompleted turns true only after the whole text has stayed on screen for
 * closeDialogDelay seconds, and Close hides and clears everything.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CanadianDialogController : MonoBehaviour {

    [SerializeField]
    CanadianMovement canadianMovement;
    [SerializeField]
    Text dialogLabel;

    [SerializeField]
    float timePerChar = 0.05f;
    [SerializeField]
    float closeDialogDelay = 0.6f;

    /// <summary>
    /// currText is always a prefix of text, and AddChar depends on this to pick the next character.
    /// </summary>
    string currText = string.Empty;
    string text = string.Empty;
    float charTimer = 0f;
    float completedTextTime = -1f;

    CanvasGroup cg;
    bool talkStart = false;

    void Awake() {
        cg = GetComponent<CanvasGroup>();
    }

    void Update() {
        if (text != currText && canadianMovement.IsCompleted()) {
            cg.alpha = 1;
            cg.blocksRaycasts = true;

            charTimer += Time.unscaledDeltaTime;
            if (charTimer >= timePerChar) {
                // Subtracting keeps the leftover time, but at most one character is added per
                // frame: with timePerChar 0.05 and a 0.12 s frame, one character appears and 0.07
                // s carries over to the next frame.
                charTimer -= timePerChar;
                AddChar();
                if (!talkStart) {
                    WwiseEventManager.SendMusicEvent(CHAR_PLAY_SFX);
                    talkStart = true;
                }
            }
        }
    }

    public bool IsCompleted() {
        return currText == text && Time.unscaledTime - completedTextTime >= closeDialogDelay;
    }

    public void Open(string text) {
        // Opening with the text that is already set does nothing, so repeated calls don't restart
        // the reveal.
        if (text != this.text) {
            charTimer = 0f;
            currText = string.Empty;
            completedTextTime = -1f;
            dialogLabel.text = currText;
            this.text = text;
            talkStart = false;
        }
    }

    public void Close() {
        currText = string.Empty;
        text = string.Empty;
        dialogLabel.text = string.Empty;
        cg.alpha = 0;
        cg.blocksRaycasts = false;
    }

    public void FoceComplete() {
        if (currText != text) {
            currText = text;
            dialogLabel.text = currText;
            completedTextTime = Time.unscaledTime;
            WwiseEventManager.SendMusicEvent(CHAR_STOP_SFX);
        }
    }

    void AddChar() {
        currText += text.Substring(currText.Length, 1);
        dialogLabel.text = currText;
        if (currText == text) {
            completedTextTime = Time.unscaledTime;
            WwiseEventManager.SendMusicEvent(CHAR_STOP_SFX);
        }
    }

    void OnDisable() {
        WwiseEventManager.SendMusicEvent(CHAR_STOP_SFX);
    }

    void OnDestroy() {
        WwiseEventManager.SendMusicEvent(CHAR_STOP_SFX);
    }

    private const string CHAR_PLAY_SFX = "ui_canadian_dialog_char_play";
    private const string CHAR_STOP_SFX = "ui_canadian_dialog_char_stop";
    private const string DIALOG_OPEN_SFX = "ui_canadian_dialog_open";
    private const string DIALOG_CLOSE_SFX = "ui_canadian_dialog_close";
}
