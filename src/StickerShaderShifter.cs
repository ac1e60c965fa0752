/*
 * Feeds the displacement supplied by the StickerShaderCalculator singleton into shader properties
 * on an optional Renderer and an optional UI Image. MaterialSet must be called once a material is
 * in place: it caches which properties each material has and writes a size factor, and until then
 * LateUpdate writes nothing. LateUpdate then samples the calculator about every 0.03 s, which also
 * stops the calculator from switching itself off. It writes a hue shift, its sine, a texture
 * offset and a smoothed displacement.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class StickerShaderShifter : MonoBehaviour
{
    [SerializeField]
    Renderer mr;
    [SerializeField]
    Image image;
    /// <summary>
    /// Multiplies the calculator's displacement before it reaches any property.
    /// </summary>
    [SerializeField]
    float blendMaskSpeed = 4f;
    [SerializeField]
    float gradientSpeed = 1f;
    /// <summary>
    /// Passed to the calculator, which scales its accumulated rotation by this value divided by
    /// 300.
    /// </summary>
    [SerializeField]
    float scrollShaderSpeed = 1f;
    float hueSpeed = 1f;
    //Shader:

    static int resultingHueShiftHash;
    /// <summary>
    /// The property IDs are static and shared by all instances; Awake fills them in, so every
    /// instance writes the same IDs.
    /// </summary>
    static int sinHueShiftHash;
    static int effectTexColorTextureHash;
    static int lowDisplacementHash;
    static int spriteSizeFactorHash;

    //Accessors and displacements:
    Quaternion previousGyroRot; //A temporary variable for reading angular momentum
    Vector3 lastAcceleration; //A temporary variable for reading velocity
    Vector2 temp = new Vector2(); //Current angle
    Vector2 extraMovement;
    //Orientation:
    bool oriSet = false;

    //Control:
    bool setUp = false;
    float lastTime = 0f;
    float lastDisplacement;
    float iniTime;
    float newDisplacement;
    float resultingHueShift;
    StickerShaderCalculator calc;
    //Booleans for important information on the shader components:
    bool hasHueSpeed;
    /// <summary>
    /// These flags stay false until CheckProperties runs, so properties are written only after
    /// MaterialSet has been called.
    /// </summary>
    bool hasResultingHueShift;
    bool hasSinHueShift;
    bool hasEffectTexColorTexture;
    bool hasLowDisplacement;
    bool hasHueSpeedImage;
    bool hasResultingHueShiftImage;
    bool hasSinHueShiftImage;
    bool hasEffectTexColorTextureImage;
    bool hasLowDisplacementImage;

    /// <summary>
    /// Resets temp and fetches the calculator each time the component is enabled.
    /// </summary>
    void OnEnable()
    {
        temp = Vector2.zero;
        calc = Singleton<StickerShaderCalculator>.GetInstance();
    }

    void Awake()
    {
        resultingHueShiftHash = Shader.PropertyToID("_ResultingHueShift");
        sinHueShiftHash = Shader.PropertyToID("_SinHueShift");
        effectTexColorTextureHash = Shader.PropertyToID("_EffectTexColorTexture");
        lowDisplacementHash = Shader.PropertyToID("_LowDisplacement");
        spriteSizeFactorHash = Shader.PropertyToID("_SpriteSizeFactor");


    }

    /// <summary>
    /// Writes _SpriteSizeFactor as (x, y, x, y), where each value is the ratio of texture size to
    /// sprite rect size, scaled by the displayed size divided by 10.
    /// </summary>
    void SetSize()
    {
        float x;
        float y;
        if (mr != null && mr.material.HasProperty(spriteSizeFactorHash))
        {
            if (mr as SpriteRenderer != null)
            {
                SpriteRenderer sr = (SpriteRenderer)mr;
                // Example: a 1024-pixel-wide texture, a 256-pixel-wide sprite rect and bounds 2
                // units wide give x = 4 × 0.2 = 0.8.
                x = sr.sprite.texture.width / sr.sprite.rect.width * (sr.sprite.bounds.size.x / 10f);
                y = sr.sprite.texture.height / sr.sprite.rect.height * (sr.sprite.bounds.size.y / 10f);
            }
            else
            {
                // Renderers that are not SpriteRenderers get a factor of 1 on both axes.
                x = 1f;
                y = 1f;
            }

            mr.material.SetVector(spriteSizeFactorHash, new Vector4(x, y, x, y));
        }
        if (image != null && image.material.HasProperty(spriteSizeFactorHash))
        {
            if (image.sprite == null)
            {
                // Without a sprite the size can't be computed, so the coroutine waits; returning
                // here leaves the image factor unset until a sprite arrives.
                StartCoroutine(WaitForSprite(image));
                return;
            }
            // The image uses its RectTransform size instead of sprite bounds: a 512 texture, a 128
            // rect and a width of 200 give 4 × 20 = 80.
            x = image.sprite.texture.width / image.sprite.rect.width * (image.GetComponent<RectTransform>().rect.width / 10f);
            y = image.sprite.texture.height / image.sprite.rect.height * (image.GetComponent<RectTransform>().rect.height / 10f);
            image.material.SetVector(spriteSizeFactorHash, new Vector4(x, y, x, y));
        }
    }

    IEnumerator WaitForSprite(Image image)
    {
        while (image.sprite == null)
        {
            yield return null;
        }

        // Runs the whole of SetSize again, so the renderer's factor is written a second time.
        SetSize();
    }

    void CheckProperties()
    {
        if (mr != null)
        {
            hasResultingHueShift = mr.material.HasProperty(resultingHueShiftHash);
            hasSinHueShift = mr.material.HasProperty(sinHueShiftHash);
            hasEffectTexColorTexture = mr.material.HasProperty(effectTexColorTextureHash);
            hasLowDisplacement = mr.material.HasProperty(lowDisplacementHash);
        }

        if (image != null)
        {
            hasResultingHueShiftImage = image.material.HasProperty(resultingHueShiftHash);
            hasSinHueShiftImage = image.material.HasProperty(sinHueShiftHash);
            hasEffectTexColorTextureImage = image.material.HasProperty(effectTexColorTextureHash);
            hasLowDisplacementImage = image.material.HasProperty(lowDisplacementHash);
        }
    }

    void LateUpdate()
    {

        // The calculator returns 0 while it is still setting up its sensor source.
        if (Time.unscaledTime >= lastTime + 0.03f) //Read every 0.03 seconds
        {
            //Calculates the augment in displacement and adds it to the total.
            newDisplacement = calc.GetNewDisplacement(scrollShaderSpeed) * blendMaskSpeed;

            if (mr != null)
            {
                // Mathf.Lerp clamps its factor to 0..1 and uses the frame's delta, not the 0.03 s
                // interval: going from 0.2 toward 1.0 with a 0.02 s frame, t is 0.04 and the
                // result is 0.232.
                resultingHueShift = Mathf.Lerp(lastDisplacement, newDisplacement, Time.unscaledDeltaTime * 2f) * hueSpeed;
                if (hasResultingHueShift)
                {
                    mr.material.SetFloat(resultingHueShiftHash, resultingHueShift);
                }
                if (hasSinHueShift)
                {
                    mr.material.SetFloat(sinHueShiftHash, Mathf.Sin(resultingHueShift * 3f));
                }
                if (hasEffectTexColorTexture)
                {
                    // The offset's x is half of its y, and both are scaled by gradientSpeed.
                    mr.material.SetTextureOffset(effectTexColorTextureHash, new Vector2(temp.y * 0.5f, temp.y) * gradientSpeed);
                }
                if (hasLowDisplacement)
                {
                    mr.material.SetFloat(lowDisplacementHash, Mathf.Lerp(lastDisplacement, newDisplacement, Time.unscaledDeltaTime * 2f));
                }
            }

            if (image != null)
            {
                resultingHueShift = Mathf.Lerp(lastDisplacement, newDisplacement, Time.unscaledDeltaTime * 2f) * hueSpeed;
                if (hasResultingHueShiftImage)
                {
                    image.material.SetFloat(resultingHueShiftHash, resultingHueShift);
                }
                if (hasSinHueShiftImage)
                {
                    image.material.SetFloat(sinHueShiftHash, Mathf.Sin(resultingHueShift * 3f));
                }
                if (hasEffectTexColorTextureImage)
                {
                    image.material.SetTextureOffset(effectTexColorTextureHash, new Vector2(temp.y * 0.5f, temp.y) * gradientSpeed);
                }
                if (hasLowDisplacementImage)
                {
                    image.material.SetFloat(lowDisplacementHash, Mathf.Lerp(lastDisplacement, newDisplacement, Time.unscaledDeltaTime * 2f));
                }
            }

            // The raw target is stored, not the blended value, so the next step blends from it.
            lastDisplacement = newDisplacement;
            lastTime = Time.unscaledTime;
        }


    }

    /// <summary>
    /// Call this after the material is assigned; CheckProperties must run before LateUpdate writes
    /// anything.
    /// </summary>
    public void MaterialSet()
    {
        CheckProperties();
        SetSize();
    }

    void OnDestroy()
    {
        calc = null;
    }


}
