using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TweenUIImageSprite : Tween
{
	/// <summary>
	/// The array of sprites in the animation
	/// </summary>
	public Sprite[] sprites;
	
	/// <summary>
	/// The image component
	/// </summary>
	private Image image;
	
	/// <summary>
	/// Called every frame the tween should continue.
	/// </summary>
	/// <param name="t">The time elapsed [0,1]</param>
	public override void OnUpdate(float t)
	{
	    if (image == null) image = GetComponent<Image>();
		if (sprites != null && sprites.Length > 0)
		{
		    // Frames split t evenly. With 4 sprites, t = 0.6 gives index 2.
		    int i = Mathf.FloorToInt(sprites.Length * t);
		    // At t = 1 the floor equals Length, so this clamps to the last frame.
		    if (i == sprites.Length) i--;
		    Sprite sprite = sprites[i];
		    // Assignment is skipped when the frame is unchanged, which avoids a needless redraw.
		    if (image.sprite != sprite) image.sprite = sprite;
		}
	}
}
