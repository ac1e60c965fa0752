/*
 * Drives a modal dialog with message text, an optional input field, OK and cancel buttons.
 * ShowDialog fills the text, clears the input, shows cancel only when a callback exists and
 * singleButton is false, binds the back button to ExitDialog and announces the popup. Each of the
 * three exits goes through HideDialog. HideDialog unbinds the back button, passes the exit state
 * and the input text to the callback, destroys the screen through its ScreenController and
 * announces the close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{
    public enum ExitState { Ok, Cancel, Exit };
    public delegate void Callback(ExitState state, string inputString);

    [SerializeField] private Text dialogText;
    [SerializeField] private InputField inputField;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject cancelButton;
    [SerializeField] private Text okButtonText;
    [SerializeField] private Text cancelButtonText;

    private Callback callback;
    private BackButtonController backControl = new BackButtonController();

    public void ShowDialog(string text, Callback callback = null, bool singleButton = false)
    {
        dialogText.text = text;
        if(inputField)
        {
            inputField.text = String.Empty;
        }
        okButton.SetActive(true);
        // Without a callback only OK is shown, since no one could tell the two buttons apart.
        cancelButton.SetActive(callback != null && !singleButton);
        backControl.Setup(ExitDialog);
        this.callback = callback;

        EventDispatcher.PopupOpen("Dialog", gameObject);
    }

    public void ExitDialog()
    {
        HideDialog(ExitState.Exit);
    }

    public void CancelDialog()
    {
        HideDialog(ExitState.Cancel);
    }

    public void OkDialog()
    {
        HideDialog(ExitState.Ok);
    }

    public void HideDialog(ExitState state)
    {
        backControl.Clear();
        if (callback != null)
        {
            // Passes string.Empty when the dialog has no input field.
            callback(state, inputField ? inputField.text : string.Empty);
        }

        // Requires a ScreenController on the same object.
        GetComponent<ScreenController>().Destroy();

        EventDispatcher.PopupClose("Dialog", gameObject);
    }

    public void SetOkButtonText(string txt)
    {
        if (okButtonText != null)
            okButtonText.text = txt;
    }

    public void SetCancelButtonText(string txt)
    {
        if (cancelButtonText != null)
            cancelButtonText.text = txt;
    }
}
