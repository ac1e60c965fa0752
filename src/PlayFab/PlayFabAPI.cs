using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
	/// <summary>
	/// Callback invoked when a PlayFab API call fails
	/// </summary>
	/// <param name="error"></param>
    public delegate void ErrorCallback(PlayFabError error);
}
