// Stands in for the Everyplay SDK's EveryplayThumbnailPool, the component that grabs thumbnail
// shots while a video is recorded. Everyplay isn't supported here, so no shot is ever taken:
// takeRandomShots is kept as set, and the pool stays empty (no textures, count 0).
using UnityEngine;

public class EveryplayThumbnailPool : MonoBehaviour
{
	public bool takeRandomShots = true;

	public Texture2D[] thumbnailTextures { get; } = new Texture2D[0];

	public int availableThumbnailCount { get { return thumbnailTextures.Length; } }
}
