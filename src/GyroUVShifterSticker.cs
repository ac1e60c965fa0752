/*
 * Moves two texture offsets on a sticker's material as the device tilts. A coroutine finds the
 * gyroscope and accelerometer singletons and picks one as the source. Then, roughly every 0.03
 * seconds, LateUpdate adds the motion since the last tick to an accumulated offset. It eases
 * _EffectTex toward that offset and drives _EffectTexColorTexture from its vertical part. When
 * both a Renderer and an Image are set, only the Renderer is updated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GyroUVShifterSticker : MonoBehaviour {
    [SerializeField]
    private Renderer renderer;
    [SerializeField]
    private Image image;
    [SerializeField]
    private float overlaySpeed = 1f;
    [SerializeField]
    private float gradientSpeed = 1f;
    [SerializeField]
    private Gyroscope gyro;
    [SerializeField]
    private Accelerometer accel;

    /// <summary>
    /// These shader property IDs are looked up once in Awake, so later ticks pass integers instead
    /// of names.
    /// </summary>
    private static int effectTexHash;
    private static int effectTexColorTextureHash;

    private Vector2 temp;
    private Quaternion previousGyroRot;
    private float lastTime;
    private Vector3 lastAcceleration;
    private Vector2 lastDisplacement;
    private bool usingAccel;
    private bool setUp;

    private void Awake() {
        effectTexHash = Shader.PropertyToID("_EffectTex");
        effectTexColorTextureHash = Shader.PropertyToID("_EffectTexColorTexture");
    }

    void Start () {
        temp = Vector2.zero;
        lastDisplacement = Vector2.zero;
        StartCoroutine(SetSource());
    }

    /// <summary>
    /// Waits until both singletons exist. It then waits for the gyroscope to become ready or, when
    /// none is available, switches to the accelerometer. setUp is set only at the end, which keeps
    /// LateUpdate from reading a source early.
    /// </summary>
    private IEnumerator SetSource() {
        while (gyro == null || accel == null) {
            gyro = Singleton<Gyroscope>.GetInstance();
            accel = Singleton<Accelerometer>.GetInstance();
            yield return new WaitForSecondsRealtime(0.03f);
        }

        if (!gyro.IsReady() && gyro.GyroscopeAvailable()) {
            usingAccel = false;
            while (!gyro.IsReady()) { 
                yield return new WaitForSeconds(0.01f);
            }
        } else if (!gyro.GyroscopeAvailable()) {
            usingAccel = true;
            while (!accel.IsReady()) {
                yield return new WaitForSeconds(0.01f);
            }
        }

        setUp = true;
    }

    void LateUpdate () {
        if (Time.unscaledTime >= lastTime + 0.03f) {
            if (!usingAccel && setUp) {
                Quaternion rot = Quaternion.Inverse(previousGyroRot) * gyro.GetAttitude();
                // Euler angles above 180 wrap to negative values, so 350 degrees counts as -10.
                // The pitch is negated, and both values are divided by 250.
                temp += new Vector2(rot.eulerAngles.y <= 180 ? rot.eulerAngles.y : rot.eulerAngles.y - 360,
                                    -( rot.eulerAngles.x <= 180 ? rot.eulerAngles.x : rot.eulerAngles.x - 360 )) / 250;
            }

            if (usingAccel && setUp) {
                Vector3 tempAcceleration = accel.GetAcceleration();
                // Only the change in acceleration since the last tick is added, so a steady tilt
                // stops moving the texture.
                Vector3 delta = tempAcceleration - lastAcceleration;
                temp += new Vector2(delta.x, delta.y);
                lastAcceleration = tempAcceleration;
            }

            if (renderer != null) {
                if (renderer.material.HasProperty(effectTexHash)) {
                    renderer.material.SetTextureOffset(effectTexHash, Vector2.Lerp(lastDisplacement, temp, Mathf.Pow(Time.unscaledDeltaTime * 2f, 0.5f)) * overlaySpeed);
                }

                if (renderer.material.HasProperty(effectTexColorTextureHash)) {
                    // The gradient uses only the vertical offset: a temp.y of 0.2 gives (0.1, 0.2)
                    // before scaling by gradientSpeed.
                    renderer.material.SetTextureOffset(effectTexColorTextureHash, new Vector2(temp.y * 0.5f, temp.y) * gradientSpeed);
                }
            } else if (image != null) {
                if (image.material.HasProperty(effectTexHash)) {
                    image.material.SetTextureOffset(effectTexHash, Vector2.Lerp(lastDisplacement, temp, Mathf.Pow(Time.unscaledDeltaTime * 2f, 0.5f)) * overlaySpeed);
                }

                if (image.material.HasProperty(effectTexColorTextureHash)) {
                    image.material.SetTextureOffset(effectTexColorTextureHash, new Vector2(temp.y * 0.5f, temp.y) * gradientSpeed);
                }
            }
            lastDisplacement = temp;

            // Stores the current attitude so the next tick measures only the rotation since this
            // one.
            SaveRot();
            lastTime = Time.time;
        }
    }

    private void SaveRot() {
        previousGyroRot = gyro.GetAttitude();
    }
}
