using UnityEngine;
using TaldeDex;

/// <summary>
/// Opens the URL obtained by localizing the serialized key string.
/// </summary>
public class OpenLocalizedUrlButton : MonoBehaviour {


	// Fields
	[SerializeField] string localizedUrl = string.Empty;

	// Methods
	public void GoToUrl () {
		var url = Services.GetInstance().GetI18NSupport().LocalizeString(localizedUrl);
		Application.OpenURL(url);
	}

}
