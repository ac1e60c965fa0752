/*
 * Recolors the TextMesh with the ColorManager's last color whenever a level is generated. It
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class ColorizeTextToGrid : MonoBehaviour
{
	[SerializeField]
	private TextMesh textMesh;

	private Color color;
	private ColorManager skyboxRandomizer;

	void Awake ()
	{
		// Found in Awake, so it is already set before Start subscribes Colorize.
		this.skyboxRandomizer = GameObject.FindObjectOfType<ColorManager> ();
	}

	// Use this for initialization
	void Start ()
	{
		EventDispatcher.onLevelGenerated += Colorize;
	}

	void OnDestroy ()
	{
		EventDispatcher.onLevelGenerated -= Colorize;
	}

	void Colorize (int levelType)
	{
		this.color = skyboxRandomizer.GetLastColor ();
		this.textMesh.color = this.color;
	}
}
