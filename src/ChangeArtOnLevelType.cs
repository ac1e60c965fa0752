/*
 * Swaps an object's animator controller and sprite for the current level type, using that type as
 * the index into both arrays. The swap runs once per pooled life, from whichever of Start,
 * PoolAwake or PoolStart comes first. changed blocks repeats, and PoolOnDestroy clears it for the
 * next reuse.
 */
using UnityEngine;

public class ChangeArtOnLevelType : MonoBehaviour , IPoolable {
	[SerializeField]
	private Animator 	currentAnimator;
	[SerializeField]
	private SpriteRenderer 	currentSprite;
	[SerializeField]
	private	 Sprite[]	artSprites;
	[SerializeField]
	private AnimatorOverrideController[] animatorOverrides;

	private bool changed;

	void Start () {
		if( ! changed ){
			ChangeArt( Singleton<LevelInfo>.GetInstance().GetLevelType() );
		}
	}

	void ChangeArt( int levelType ){
		changed = true;
		// An index past the end of an array, or a null entry, keeps the existing art. For example,
		// level type 2 with two overrides keeps the current controller.
		if( levelType < animatorOverrides.Length &&  animatorOverrides[levelType] != null ) {
			// Turning the object off and on restarts it with the new controller.
			currentAnimator.gameObject.SetActive(false);
			currentAnimator.runtimeAnimatorController = animatorOverrides[levelType];
			currentAnimator.gameObject.SetActive(true);
		}

		if( levelType < artSprites.Length && artSprites[levelType] != null ) {
			currentSprite.gameObject.SetActive(false);
			currentSprite.sprite = artSprites[levelType];
			currentSprite.gameObject.SetActive(true);
		}
	}

	public void PoolAwake( bool firstTime ){
		if( ! changed ){
			ChangeArt( Singleton<LevelInfo>.GetInstance().GetLevelType() );
		}
	}

	public void PoolStart( bool firstTime ){
		if( ! changed ){
			ChangeArt( Singleton<LevelInfo>.GetInstance().GetLevelType() );
		}
	}

	public void PoolOnDestroy( bool realDestroy ){
		changed = false;
	}
}
