/*
 * Plays named keyframe animations on a SpriteRenderer and/or UI Image on the same object, driving
 * sprite swaps, local transform channels and color channels from curves. Awake indexes the
 * serialized animations by Animator.StringToHash of their names. Play looks one up by hash and
 * resets playback state, and Update then feeds scaled or unscaled delta time multiplied by speed
 * into UpdateAnimation, with negative speed playing backwards. PoolAwake records the transform,
 * color and sprite, and PoolOnDestroy writes them back so a recycled object starts from its
 * original look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;


/// <summary>
/// Simple sprite animator working on both GameObject and UI.Image. Change speed if you want to alter the speed of the animation. speed = 0 freezes the animation.
/// </summary>
public class SpriteSimpleAnimator : MonoBehaviour, IPoolable
{
    public enum TransformProp
    {
        PositionX = 0,
        PositionY = 1,
        PositionZ = 2,
        RotationX = 3,
        RotationY = 4,
        RotationZ = 5,
        ScaleX = 6,
        ScaleY = 7,
        ScaleZ = 8
    }

    /// <summary>
    /// Pairs one transform channel with a curve sampled on normalized animation time (0 to 1); the
    /// curve's output overwrites that channel's local value.
    /// </summary>
    [Serializable]
    struct TransformCurve
    {
        public TransformProp property;
        public AnimationCurve curve;
    }

    public enum ColorComponent
    {
        Red = 0,
        Green = 1,
        Blue = 2,
        Alpha = 3
    }

    [Serializable]
    struct ColorCurve
    {
        public ColorComponent component;
        public AnimationCurve curve;
    }

    /// <summary>
    /// Looked up by the hash of animationName; animationLength is in seconds of playback and scales
    /// normalized curve time to sprite key time.
    /// </summary>
    [Serializable]
    struct SpriteAnimation
    {
        public string animationName;
        public float animationLength;
        public bool loop;

        public SpriteKey[] spriteSequence;
        public TransformCurve[] transformAnimation;
        public ColorCurve[] colorAnimation;
    }

    /// <summary>
    /// time uses the same units as animationLength; keys are walked by index in array order, one
    /// step per frame at most.
    /// </summary>
    [Serializable]
    struct SpriteKey
    {
        public Sprite sprite;
        public float time;
    }

    [SerializeField] SpriteAnimation[] animations;
    [SerializeField] bool autoplayFirstAnimation;

    public float speed = 1;
    [SerializeField] bool scaledTime = true;

    SpriteRenderer spriteRenderer;
    Image imageRenderer;

    Dictionary<int, SpriteAnimation> animationsDict;

    /// <summary>
    /// Used by autoplay; 0 when the animations array is empty.
    /// </summary>
    int firstAnimationHash;

    SpriteAnimation? currentAnimation;

    /// <summary>
    /// Index of the sprite key last shown: -1 before the first key when playing forward,
    /// spriteSequence.Length when starting backward.
    /// </summary>
    int lastSpriteKey;
    /// <summary>
    /// Elapsed playback time, wrapped or clamped inside UpdateAnimation.
    /// </summary>
    float lastTime;

    /// <summary>
    /// Extra time added once on the next UpdateAnimation, set by AddCurrentAnimationTime.
    /// </summary>
    float offset;

    public bool isPlaying { get; protected set; }
    public bool isStopped => !currentAnimation.HasValue;

    Vector3 originPosition;
    Quaternion originRotation;
    Vector3 originScale;
    Color originColor;
    Sprite originSprite;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        imageRenderer = GetComponent<Image>();

        firstAnimationHash = animations.Length > 0 ? Animator.StringToHash(animations[0].animationName) : 0;

        animationsDict = new Dictionary<int, SpriteAnimation>();
        foreach (var animation in animations)
        {
            // Dictionary.Add throws on a duplicate key, so each animationName must hash uniquely.
            animationsDict.Add(Animator.StringToHash(animation.animationName), animation);
        }

        // PoolAwake returns early when passed true, so passing false runs the snapshot and
        // autoplay on first creation too.
        PoolAwake(false);
    }

    public void PoolAwake(bool firstTime)
    {
        if (firstTime) return;
        originPosition = transform.localPosition;
        originRotation = transform.localRotation;
        originScale = transform.localScale;
        if (spriteRenderer)
        {
            originColor = spriteRenderer.color;
            originSprite = spriteRenderer.sprite;
        }

        // If both renderers exist, the Image's color and sprite overwrite those taken from the
        // SpriteRenderer.
        if (imageRenderer)
        {
            originColor = imageRenderer.color;
            originSprite = imageRenderer.sprite;
        }

        // Play first animation
        if (autoplayFirstAnimation) Play(firstAnimationHash);
        else currentAnimation = null;
    }

    public void PoolStart(bool firstTime)
    {
    }

    /// <summary>
    /// Clears playback and restores the values captured in PoolAwake, whatever realDestroy is.
    /// </summary>
    public void PoolOnDestroy(bool realDestroy)
    {
        currentAnimation = null;

        lastSpriteKey = -1;
        lastTime = 0;

        isPlaying = false;

        transform.localPosition = originPosition;
        transform.localRotation = originRotation;
        transform.localScale = originScale;
        if (spriteRenderer)
        {
            spriteRenderer.color = originColor;
            spriteRenderer.sprite = originSprite;
        }

        if (imageRenderer)
        {
            imageRenderer.color = originColor;
            imageRenderer.sprite = originSprite;
        }
    }

    public void Play(string animation)
    {
        if (!HasAnimation(animation))
        {
            TaldeDex.Log.w("Animation {0} not found", animation);
            return;
        }

        Play(Animator.StringToHash(animation));
    }

    /// <summary>
    /// immediate applies the frame for the current start time right away instead of waiting for the
    /// next Update.
    /// </summary>
    public void Play(int animation, bool immediate = false)
    {
        if (!HasAnimation(animation))
        {
            TaldeDex.Log.w("Animation with hash:{0} not found", animation);
            return;
        }

        currentAnimation = animationsDict[animation];
        isPlaying = true;

        // With negative speed playback starts at the end: lastTime at animationLength and the key
        // index one past the last, so the first backward step shows the last sprite.
        lastTime = speed >= 0 ? 0 : currentAnimation.Value.animationLength;
        lastSpriteKey = speed >= 0 ? -1 : currentAnimation.Value.spriteSequence.Length;

        if (immediate) UpdateAnimation(0);
    }

    /// <summary>
    /// Pause animation
    /// </summary>
    public void Pause()
    {
        isPlaying = false;
    }

    /// <summary>
    /// Resume animation from the same keyframe it was paused
    /// </summary>
    public void Resume()
    {
        // Stays off after Stop, since Stop clears currentAnimation.
        isPlaying = currentAnimation != null;
    }

    /// <summary>
    /// Stop animation and reset all changes
    /// </summary>
    public void Stop()
    {
        // The transform, color and sprite keep their values at the moment of stopping; only
        // PoolOnDestroy writes the originals back.
        isPlaying = false;

        currentAnimation = null;
    }

    public bool HasAnimation(string animation)
    {
        return HasAnimation(Animator.StringToHash(animation));
    }

    public bool HasAnimation(int animation)
    {
        return animationsDict.ContainsKey(animation);
    }

    void Update()
    {
        // Pause keeps currentAnimation and lastTime, so Resume continues where it left off.
        if (currentAnimation != null && isPlaying)
        {
            UpdateAnimation((scaledTime ? Time.deltaTime : Time.unscaledDeltaTime) * speed);
        }
    }

    /// <summary>
    /// Stores a time shift used once by the next UpdateAnimation; values above animationLength are
    /// reduced modulo it, e.g. 2.5 with length 1 gives 0.5. Reading currentAnimation.Value throws
    /// when no animation is selected.
    /// </summary>
    public void AddCurrentAnimationTime(float to)
    {
        var animation = currentAnimation.Value;
        if (to > animation.animationLength)
        {
            offset = to % animation.animationLength;
        }
        else
        {
            offset = to;
        }
    }

    void UpdateAnimation(float deltaTime)
    {
        var animation = currentAnimation.Value;

        // offset is consumed here and cleared so it applies only once.
        lastTime += deltaTime + offset;
        offset = 0f;
        // Negative time from backward play wraps by one length when looping, else clamps to 0;
        // e.g. length 1 and lastTime -0.2 becomes 0.8.
        if (lastTime < 0) lastTime = animation.loop ? lastTime + animation.animationLength : 0;

        // Animation interpolation time
        float lerp;
        // Looping sprite
        if (animation.loop) lerp = lastTime / animation.animationLength - Mathf.Floor(lastTime / animation.animationLength);
        // Not looping sprite
        else lerp = Mathf.Clamp01(lastTime / animation.animationLength);

        // Position inside the current cycle, compared against SpriteKey.time.
        float sequenceTime = lerp * animation.animationLength;

        // Starting from current values lets channels without a curve keep what they had.
        var position = transform.localPosition;
        var rotation = transform.localRotation;
        var eulerRotation = transform.localRotation.eulerAngles;
        var scale = transform.localScale;

        // Loop through animations and apply them
        for (int i = 0; i < animation.transformAnimation.Length; i++)
        {
            var transformCurve = animation.transformAnimation[i];
            var value = transformCurve.curve.Evaluate(lerp);

            switch (transformCurve.property)
            {
                case TransformProp.PositionX:
                    position.x = value;
                    break;
                case TransformProp.PositionY:
                    position.y = value;
                    break;
                case TransformProp.PositionZ:
                    position.z = value;
                    break;
                case TransformProp.RotationX:
                    eulerRotation.x = value;
                    break;
                case TransformProp.RotationY:
                    eulerRotation.y = value;
                    break;
                case TransformProp.RotationZ:
                    eulerRotation.z = value;
                    break;
                case TransformProp.ScaleX:
                    scale.x = value;
                    break;
                case TransformProp.ScaleY:
                    scale.y = value;
                    break;
                case TransformProp.ScaleZ:
                    scale.z = value;
                    break;
            }

            transform.localPosition = position;
            rotation.eulerAngles = eulerRotation;
            transform.localRotation = rotation;
            transform.localScale = scale;
        }

        // Begins from the renderer's current color, so only components that have a curve are
        // replaced.
        Color color = new Color();
        if (spriteRenderer)
        {
            color = spriteRenderer.color;
        }

        if (imageRenderer)
        {
            color = imageRenderer.color;
        }

        // Loop through color animations
        for (int i = 0; i < animation.colorAnimation.Length; i++)
        {
            var colorCurve = animation.colorAnimation[i];
            var value = colorCurve.curve.Evaluate(lerp);

            switch (colorCurve.component)
            {
                case ColorComponent.Red:
                    color.r = value;
                    break;
                case ColorComponent.Green:
                    color.g = value;
                    break;
                case ColorComponent.Blue:
                    color.b = value;
                    break;
                case ColorComponent.Alpha:
                    color.a = value;
                    break;
            }

            // Apply color
            if (spriteRenderer)
            {
                spriteRenderer.color = color;
            }

            if (imageRenderer)
            {
                imageRenderer.color = color;
            }
        }

        // Loop
        if (speed > 0 && sequenceTime - deltaTime < 0 && animation.loop) lastSpriteKey = -1;
        // Backward wrap: deltaTime is negative, so right after wrapping past zero sequenceTime -
        // deltaTime exceeds the length, e.g. 0.95 + 0.1 = 1.05 > 1, and the key index goes one
        // past the end.
        if (speed < 0 && sequenceTime - deltaTime > animation.animationLength && animation.loop) lastSpriteKey = animation.spriteSequence.Length;

        // Check clips
        if (speed > 0 && animation.spriteSequence.Length > lastSpriteKey + 1 && animation.spriteSequence[lastSpriteKey + 1].time <= sequenceTime)
        {
            lastSpriteKey++;

            if (spriteRenderer)
            {
                spriteRenderer.sprite = animation.spriteSequence[lastSpriteKey].sprite;
            }

            if (imageRenderer)
            {
                imageRenderer.sprite = animation.spriteSequence[lastSpriteKey].sprite;
            }
        }

        // Backward steps stop at index 0; from one past the end the first step always shows the
        // last key.
        if (speed < 0 && lastSpriteKey > 0)
        {
            if (lastSpriteKey == animation.spriteSequence.Length || animation.spriteSequence[lastSpriteKey].time >= sequenceTime)
            {
                lastSpriteKey--;

                if (spriteRenderer)
                {
                    spriteRenderer.sprite = animation.spriteSequence[lastSpriteKey].sprite;
                }

                if (imageRenderer)
                {
                    imageRenderer.sprite = animation.spriteSequence[lastSpriteKey].sprite;
                }
            }
        }

        // Stop the animation if it has no looping
        if ((speed > 0 && lastTime >= animation.animationLength) || (speed < 0 && lastTime == 0))
        {
            if (!animation.loop) Stop();
        }
    }
}
