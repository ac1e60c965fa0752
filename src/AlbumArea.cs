/*
 * On Awake, gives every child StickerPile this main screen RectTransform as the parent for its
 * spawned counter and button.
 */
using UnityEngine;

public class AlbumArea : MonoBehaviour {

	[SerializeField] RectTransform MainScreenRectTransform;

	void Awake ()
	{	
		StickerPile[] stickerPiles = GetComponentsInChildren<StickerPile>();

		foreach (StickerPile stickerPile in stickerPiles)
		{
			stickerPile.counterParent = this.MainScreenRectTransform;
		}
	}
}
