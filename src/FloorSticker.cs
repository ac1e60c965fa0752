/*
 * Implements a collectible sticker lying on a floor. Each time it comes out of the pool, it rolls
 * a rarity from per-world weights, gets a concrete Sticker from StickerManager and applies that
 * sticker's texture and rarity material. Damage scrubs its animation and pushes its collider back
 * according to the life left in Alive. When killed, it plays the pick animation, credits one
 * sticker to StickerManager and returns itself to the pool after killTime. Pool callbacks reset
 * rotation, render queue, collider and animator between uses.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GracesGames;
using TaldeDex;

public class FloorSticker : MonoBehaviour, IKillable, IDamageReceptor, IPoolable
{
	[SerializeField]
	Renderer sticker3DRenderer;
	[SerializeField]
	Animator stickerAnimator;
	[SerializeField]
	GameObject awesomeAnimator;
	[SerializeField]
	Transform parentTransform;
	[SerializeField]
	GameObject glowEffect;


	[SerializeField]
	private float killTime;
	[SerializeField]
	private float rotationRange = 20f;

  	/// <summary>
  	/// Forward tilt in degrees put on parentTransform when the sticker is picked.
  	/// </summary>
  	float xForcedRotation = -62f;

	/// <summary>
	/// Saved in Awake and restored in PoolAwake; Kill swaps in overMaterialRenderQueue, so the
	/// picked sticker draws after materials in the default queue.
	/// </summary>
	int defaultMaterialRenderQueue;
	int overMaterialRenderQueue = 3600;

	/// <summary>
	/// Animator state and trigger hashes computed once per instance.
	/// </summary>
	int pastedHash = Animator.StringToHash("Pasted");
	int pickHash = Animator.StringToHash("Pick");

	Sticker currentSticker;

	Alive alive;

	BoxCollider boxCollider;
	/// <summary>
	/// Collider centre at full life; maxColliderPushback sits 4 units further along local z and is
	/// reached at zero life.
	/// </summary>
	Vector3 colliderOriginalPos;
	Vector3 maxColliderPushback;

	/// <summary>
	/// Set by OnDamage and cleared by the next Update after it resamples the animation.
	/// </summary>
	bool update;

    [SerializeField]
    Material[] stickerMaterials;

    [SerializeField]
    StickerMaterialManager materialManager;

    /// <summary>
    /// SelectSticker passes the four rarity weights of the world matching the current level type to
    /// a roulette draw.
    /// </summary>
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world 1.")]
    [SerializeField]
    private int WORLD1_maxStickerAmount = 1;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world 1.")]
    [SerializeField]
    private float WORLD1_commonStickerWeight = 0.9f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world 1.")]
    [SerializeField]
    private float WORLD1_rareStickerWeight;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world 1.")]
    [SerializeField]
    private float WORLD1_epicStickerWeight;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world 1.")]
    [SerializeField]
    private float WORLD1_legendaryStickerWeight;

    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world 2.")]
    [SerializeField]
    private int WORLD2_maxStickerAmount = 1;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world 2.")]
    [SerializeField]
    private float WORLD2_commonStickerWeight = 0.8f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world 2.")]
    [SerializeField]
    private float WORLD2_rareStickerWeight = 0.2f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world 2.")]
    [SerializeField]
    private float WORLD2_epicStickerWeight;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world 2.")]
    [SerializeField]
    private float WORLD2_legendaryStickerWeight;

    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world 3.")]
    [SerializeField]
    private int WORLD3_maxStickerAmount = 1;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world 3.")]
    [SerializeField]
    private float WORLD3_commonStickerWeight = 0.7f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world 3.")]
    [SerializeField]
    private float WORLD3_rareStickerWeight = 0.2f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world 3.")]
    [SerializeField]
    private float WORLD3_epicStickerWeight = 0.1f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world 3.")]
    [SerializeField]
    private float WORLD3_legendaryStickerWeight;

    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world 4.")]
    [SerializeField]
    private int WORLD4_maxStickerAmount = 3;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world 4.")]
    [SerializeField]
    private float WORLD4_commonStickerWeight = 0.6f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world 4.")]
    [SerializeField]
    private float WORLD4_rareStickerWeight = 0.2f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world 4.")]
    [SerializeField]
    private float WORLD4_epicStickerWeight = 0.1f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world 4.")]
    [SerializeField]
    private float WORLD4_legendaryStickerWeight;

    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world 5.")]
    [SerializeField]
    private int WORLD5_maxStickerAmount = 1;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world 5.")]
    [SerializeField]
    private float WORLD5_commonStickerWeight = 0.4f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world 5.")]
    [SerializeField]
    private float WORLD5_rareStickerWeight;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world 5.")]
    [SerializeField]
    private float WORLD5_epicStickerWeight = 0.1f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world 5.")]
    [SerializeField]
    private float WORLD5_legendaryStickerWeight = 0.01f;

    [TaldeDex.GameDesignParam("PACKS", "", Help = "Max stickers in world hell.")]
    [SerializeField]
    private int HELL_maxStickerAmount = 2;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of common sticker in world hell.")]
    [SerializeField]
    private float HELL_commonStickerWeight = 0.9f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of rare sticker in world hell.")]
    [SerializeField]
    private float HELL_rareStickerWeight;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of epic sticker in world hell.")]
    [SerializeField]
    private float HELL_epicStickerWeight = 0.01f;
    [TaldeDex.GameDesignParam("PACKS", "", Help = "Probability of legendary sticker in world hell.")]
    [SerializeField]
    private float HELL_legendaryStickerWeight;

	void Awake()
	{
		// Reading Renderer.material gives this renderer its own material instance, so later queue
		// and texture changes affect only this sticker.
		defaultMaterialRenderQueue = sticker3DRenderer.material.renderQueue;
	}

	public void PoolAwake(bool firstTime)
	{
		// A new sticker is chosen on every reuse from the pool, not once per object.
		currentSticker = SelectSticker();
		ConfigureSticker(currentSticker);
		parentTransform.eulerAngles = Vector3.zero;
		sticker3DRenderer.material.renderQueue = defaultMaterialRenderQueue;
		// Random yaw, for example between -20 and 20 degrees with the default rotationRange.
		transform.eulerAngles = new Vector3(0, Random.Range(-rotationRange,rotationRange),0);
	}

	public void PoolStart(bool firstTime)
	{
		// Re-enables the collider that Kill turned off and restarts the Pasted animation.
		boxCollider.enabled = true;
		stickerAnimator.enabled = true;
		stickerAnimator.Play(pastedHash);
	}

	public void PoolOnDestroy(bool realDestroy)
	{
		stickerAnimator.enabled = false;
		glowEffect.SetActive( false );
	}
 
	void Start()
	{
		alive = GetComponent<Alive>();
		boxCollider = GetComponent<BoxCollider>();

		colliderOriginalPos = boxCollider.center;
		maxColliderPushback = colliderOriginalPos + new Vector3(0, 0, 4f);
	}

	void Update()
	{
		// Fraction of life left: 1 when untouched and 0 when exhausted.
		float progress = alive.GetCurrentLife() / alive.life;
		if(update)
		{
			// Below 1 percent, the pose is left as it is rather than resampled.
			if(progress >= 0.01f)
			{
				// Jumps the Pasted state to a normalized time equal to the life fraction.
				stickerAnimator.Play(pastedHash,0,progress);
			}
			update = false;
		}

		// Example: with life 10 and 4 left, progress is 0.4 and the centre sits 2.4 units back
		// from its original position.
		boxCollider.center = Vector3.Lerp(maxColliderPushback,colliderOriginalPos,progress);
	}

	public void Kill ( bool killedByDamage )
	{
		glowEffect.SetActive( true );
		sticker3DRenderer.material.renderQueue = overMaterialRenderQueue;
		// Clears the random yaw from PoolAwake and tilts the parent by xForcedRotation instead.
		transform.eulerAngles = Vector3.zero;
		parentTransform.eulerAngles = new Vector3(xForcedRotation,0,0);

		stickerAnimator.SetTrigger(pickHash);

		// Credits exactly one copy of the sticker chosen at pool wake-up.
		StickerManager.GetInstance().GainStickers(currentSticker, 1);

		// The collider is turned off and recentred, so the next pool use starts at its original
		// position.
		boxCollider.enabled = false;
		boxCollider.center = colliderOriginalPos;

		awesomeAnimator.SetActive(true);

		// The pool return waits killTime seconds, after which DelayDestroy hides awesomeAnimator.
		StartCoroutine(DelayDestroy( killTime ));
	}

	public void OnDamage( float damage, GameObject dealer )
	{
		// Only marks that a resample is due; Update reads the actual remaining life from Alive.
		update = true;
	}

	IEnumerator DelayDestroy ( float delay )
	{
		yield return new WaitForSeconds ( delay );

		awesomeAnimator.SetActive(false);

		Pool.Destroy(gameObject);
	}

	void ConfigureSticker(Sticker sticker)
	{
		// SetHDSticker applies the texture when StickerManager hands it over through the callback.
		StickerManager.GetInstance().GetHDTextureFromSticker(sticker, SetHDSticker);

        // The rarity is cast to int as an index, so stickerMaterials must list one material per
        // Sticker.Type in enum order.
        materialManager.SetMaterial( stickerMaterials[ ( int )sticker.GetStickerType() ] );
    }

    Sticker SelectSticker()
    {
        KeyValuePair<Sticker.Type, float> rouletteResult;

        float commonWeght = 0;
        float rareWeight = 0;
        float epicWeight = 0;
        float legendaryWeight = 0;

        // A level type outside these six leaves every weight at zero.
        switch (LevelInfo.GetInstance().GetLevelType())
        {
            case (LevelInfo.LevelType.DIRTY_FLOOR):
                commonWeght = WORLD1_commonStickerWeight;
                rareWeight = WORLD1_rareStickerWeight;
                epicWeight = WORLD1_epicStickerWeight;
                legendaryWeight = WORLD1_legendaryStickerWeight;
                break;
            case (LevelInfo.LevelType.METALLIC_LAB):
                commonWeght = WORLD2_commonStickerWeight;
                rareWeight = WORLD2_rareStickerWeight;
                epicWeight = WORLD2_epicStickerWeight;
                legendaryWeight = WORLD2_legendaryStickerWeight;
                break;
            case (LevelInfo.LevelType.CHARHOLES):
                commonWeght = WORLD3_commonStickerWeight;
                rareWeight = WORLD3_rareStickerWeight;
                epicWeight = WORLD3_epicStickerWeight;
                legendaryWeight = WORLD3_legendaryStickerWeight;
                break;
            case (LevelInfo.LevelType.ABANDONED_BLOCKS):
                commonWeght = WORLD4_commonStickerWeight;
                rareWeight = WORLD4_rareStickerWeight;
                epicWeight = WORLD4_epicStickerWeight;
                legendaryWeight = WORLD4_legendaryStickerWeight;
                break;
            case (LevelInfo.LevelType.CORRUPT_INDUSTRIES):
                commonWeght = WORLD5_commonStickerWeight;
                rareWeight = WORLD5_rareStickerWeight;
                epicWeight = WORLD5_epicStickerWeight;
                legendaryWeight = WORLD5_legendaryStickerWeight;
                break;
            case (LevelInfo.LevelType.HELL):
                commonWeght = HELL_commonStickerWeight;
                rareWeight = HELL_rareStickerWeight;
                epicWeight = HELL_epicStickerWeight;
                legendaryWeight = HELL_legendaryStickerWeight;
                break;
        }

        // The roulette returns one rarity drawn by weight, and only its Key is used below.
        rouletteResult = Functions.RandomRoulette<Sticker.Type>(new KeyValuePair<Sticker.Type, float>[]{ new KeyValuePair<Sticker.Type, float>( Sticker.Type.COMMON, commonWeght),
                                                                                                         new KeyValuePair<Sticker.Type, float>( Sticker.Type.RARE, rareWeight),
                                                                                                         new KeyValuePair<Sticker.Type, float>( Sticker.Type.EPIC, epicWeight),
                                                                                                         new KeyValuePair<Sticker.Type, float>( Sticker.Type.LEGENDARY, legendaryWeight)
                                                                                                       });

        // Album progress below stickerRepetitionPercent selects discovery mode; at or above it,
        // repetition mode draws with the rolled rarity only.
        if (StickerManager.GetInstance().GetAlbumProgress() < StickerManager.GetInstance().stickerRepetitionPercent)
        {
            // discovery mode
            Sticker newSticker = null;

            // Discovery first asks for the rolled rarity; if that yields null, it falls back to a
            // call without a rarity, whose result is returned even if null.
            newSticker = StickerManager.GetInstance().GetRandomNewSticker(rouletteResult.Key);
            if (newSticker != null)
            {
                // new sticker has been found
                return newSticker;
            }
            else
            {
                // new sticker has not been found
                newSticker = StickerManager.GetInstance().GetRandomNewSticker();
                return newSticker;
            }
        }
        else
        {
            // repetition mode
            return StickerManager.GetInstance().GetRandomSticker(rouletteResult.Key);       
        }
    }

	void SetHDSticker (Texture2D texture)
	{
		// The second test also catches a destroyed material, which a Unity object reports as equal
		// to null.
		if (sticker3DRenderer.material != null && !sticker3DRenderer.material.Equals(null))
		{
			sticker3DRenderer.material.mainTexture = texture;
			// Scale and offset crop to a centred square of size GetRefSize: with 0.8, the scale is
			// 0.8 and the offset 0.1 on both axes.
			sticker3DRenderer.material.mainTextureScale = new Vector2(currentSticker.GetRefSize(), currentSticker.GetRefSize());
			sticker3DRenderer.material.mainTextureOffset = new Vector2((1f-currentSticker.GetRefSize())*0.5f, (1f- currentSticker.GetRefSize()) * 0.5f);
		}
	}
}
