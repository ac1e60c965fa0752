/*
 * Replaces a GameObject with a bare visual copy. DoCopyCat builds a new object under the same
 * parent with the same local transform. If an "Art" child exists, it recreates that child's
 * SpriteRenderer sprite, color and sorting order. It then passes the source to Pool.Destroy and
 * returns the copy, which carries no other components.
 */
using UnityEngine;

public class Copycat : MonoBehaviour
{
	static public GameObject DoCopyCat (GameObject source)
	{
		var copycat = new GameObject (string.Format ("{0} Copycat", source.gameObject.name));
		// Passing false keeps local values, which are then overwritten with the source's values.
		copycat.transform.SetParent (source.transform.parent, false);
		copycat.transform.localPosition = source.transform.localPosition;
		copycat.transform.localRotation = source.transform.localRotation;
		copycat.transform.localScale = source.transform.localScale;

		var art = source.transform.Find ("Art");
		if (art) {
			var otherSprite = art.gameObject;
			var child = new GameObject ("Art");
			child.transform.SetParent (copycat.transform, false);
			child.transform.localPosition = otherSprite.transform.localPosition;
			child.transform.localRotation = otherSprite.transform.localRotation;
			child.transform.localScale = otherSprite.transform.localScale;

			var originalSkin = otherSprite.GetComponent<SpriteRenderer> ();
			var newSkin = child.AddComponent<SpriteRenderer> ();
			newSkin.sprite = originalSkin.sprite;
			newSkin.color = originalSkin.color;
			newSkin.sortingOrder = originalSkin.sortingOrder;
		}


		Pool.Destroy (source);

		return copycat;
	}
}
