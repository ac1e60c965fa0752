/*
 * Drives the glow and hue-shift properties on the pack's three renderers from device motion.
 * SetGyroSystem supplies the sensors. SetSource picks the gyroscope or the accelerometer, reads
 * which properties the closed pack's material has, and sets setUp. After that, LateUpdate runs at
 * most once every 0.03 s of real time. Each run adds motion to temp, works out a displacement from
 * it and writes the results to all three renderers. _UnscaledTime is written every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickerPackShaderShifter : MonoBehaviour {

    [SerializeField] private float glowSpeed = 1;
    [SerializeField] private float blendMaskSpeed = 4;

    [SerializeField] private Renderer mr;
    [SerializeField] private Renderer mropen1;
    [SerializeField] private Renderer mropen2;

    private Gyroscope gyro;
    private Accelerometer accel;

    /// <summary>
    /// The IDs are static and filled in Awake, so per-frame writes use ints instead of strings.
    /// </summary>
    private static int glowTextureHash;
    private static int hueSpeedHash;
    private static int resultingHueShiftHash;
    private static int sinHueShiftHash;
    private static int floydResultingHueShiftHash;
    private static int floydSinHueShiftHash;
    private static int lowDisplacementHash;
    private static int unscaledTimeHash;

    /// <summary>
    /// Stays 1 when the material has no _HueSpeed, so the hue shifts then equal the smoothed
    /// displacement.
    /// </summary>
    private float hueSpeed = 1;

    /// <summary>
    /// Running total of motion, reset to zero by SetGyroSystem. x collects yaw or x acceleration; y
    /// collects pitch or y acceleration.
    /// </summary>
    private Vector2 temp;
    private bool oriSet;
    private Quaternion previousGyroRot;
    private float lastTime;
    private bool usingAccel;
    private bool setUp;
    private Vector3 lastAcceleration;
    private float lastDisplacement;

    /// <summary>
    /// Set only from mr's material, yet the same flags also control the writes to mropen1 and
    /// mropen2.
    /// </summary>
    private bool hasHueSpeed;
    private bool hasResultingHueShift;
    private bool hasSinHueShift;
    private bool hasLowDisplacement;
    private bool hasGlowTexture;
    private bool hasFloydResultingHueShift;
    private bool hasFloydSinHueShift;
    private bool hasUnscaledTime;

    void Awake() {
        glowTextureHash = Shader.PropertyToID("_GlowTexture");
        hueSpeedHash = Shader.PropertyToID("_HueSpeed");
        resultingHueShiftHash = Shader.PropertyToID("_ResultingHueShift");
        sinHueShiftHash = Shader.PropertyToID("_SinHueShift");
        floydResultingHueShiftHash = Shader.PropertyToID("_FloydResultingHueShift");
        floydSinHueShiftHash = Shader.PropertyToID("_FloydSinHueShift");
        lowDisplacementHash = Shader.PropertyToID("_LowDisplacement");
        unscaledTimeHash = Shader.PropertyToID("_UnscaledTime");
    }

    public void SetGyroSystem( Gyroscope gy, Accelerometer acc ) {
        gyro = gy;
        accel = acc;
        temp = Vector2.zero;
        StartCoroutine(SetSource());
    }

    IEnumerator SetSource () {


        if ( !gyro.IsReady() && gyro.GyroscopeAvailable() ) { 

            usingAccel = false;
            while ( !gyro.IsReady() )
                yield return new WaitForSecondsRealtime(0.01f);

        } else if ( !gyro.GyroscopeAvailable() ) {

            usingAccel = true;
            while ( !accel.IsReady() )
                yield return new WaitForSecondsRealtime(0.01f);
        }

        CheckProperties();
        setUp = true;
    }

    public void CheckProperties () {
        // If mr is null no flag is set, so LateUpdate writes nothing. In Unity, reading .material
        // gives the renderer its own material instance.
        if ( mr != null) {
            if ( mr.material.HasProperty(hueSpeedHash) )
                hueSpeed = mr.material.GetFloat(hueSpeedHash);
            hasResultingHueShift = mr.material.HasProperty(resultingHueShiftHash);
            hasSinHueShift = mr.material.HasProperty(sinHueShiftHash);
            hasLowDisplacement = mr.material.HasProperty(lowDisplacementHash);
            hasGlowTexture = mr.material.HasProperty(glowTextureHash);
            hasFloydResultingHueShift = mr.material.HasProperty(floydResultingHueShiftHash);
            hasFloydSinHueShift = mr.material.HasProperty(floydSinHueShiftHash);
            hasUnscaledTime = mr.material.HasProperty(unscaledTimeHash);
        }
    }

    void LateUpdate () {
        if (setUp) {
            if ( Time.unscaledTime >= lastTime + 0.03f ) {

                if (!usingAccel) {
                    Quaternion rot = Quaternion.Inverse(previousGyroRot) * gyro.GetAttitude();
                    
                    // Rotation since the last run, with angles above 180 made negative, divided by
                    // 250. A 5 degree yaw adds 0.02 to temp.x.
                    temp += new Vector2(
                                rot.eulerAngles.y <= 180 ? rot.eulerAngles.y : rot.eulerAngles.y - 360,
                                -(rot.eulerAngles.x <= 180 ? rot.eulerAngles.x : rot.eulerAngles.x - 360)) / 250;
                }

                if ( usingAccel ) {

                    Vector3 val = accel.GetAcceleration();
                    Vector3 rot = val - lastAcceleration;
                    // The change in acceleration divided by 5; a change of 0.1 on x adds 0.02.
                    temp += new Vector2(rot.x / 5, rot.y / 5);

                    lastAcceleration = val;
                }

                if (hasGlowTexture) {
                    // The axes are swapped here: temp.y moves the glow along u and temp.x along v.
                    mr.material.SetTextureOffset(glowTextureHash, new Vector2(temp.y, temp.x) * glowSpeed);
                    mropen1.material.SetTextureOffset(glowTextureHash, new Vector2(temp.y, temp.x) * glowSpeed);
                    mropen2.material.SetTextureOffset(glowTextureHash, new Vector2(temp.y, temp.x) * glowSpeed);
                }

                // Length of temp with x counted double, times blendMaskSpeed. For temp (0.1, 0.2)
                // with the default 4: sqrt(0.04 + 0.04) * 4 ≈ 1.13.
                float displacement = (Mathf.Sqrt( Mathf.Pow(temp.y, 2) + Mathf.Pow(temp.x * 2, 2) ) ) * blendMaskSpeed;
                // Moves from the previous displacement a step of unscaledDeltaTime * 2 toward the
                // new one. lastDisplacement stores the raw value, not this smoothed one.
                float accDisp = Mathf.Lerp(lastDisplacement, displacement, Time.unscaledDeltaTime * 2) * hueSpeed;

                if (hasResultingHueShift) {
                    mr.material.SetFloat(resultingHueShiftHash, accDisp);
                    mropen1.material.SetFloat(resultingHueShiftHash, accDisp);
                    mropen2.material.SetFloat(resultingHueShiftHash, accDisp);
                }

                // The sine of three times the shift stays between -1 and 1 and repeats every 2π/3
                // of shift.
                if (hasSinHueShift) {
                    mr.material.SetFloat(sinHueShiftHash, Mathf.Sin(accDisp * 3)); // damn you periodicity!
                    mropen1.material.SetFloat(sinHueShiftHash, Mathf.Sin(accDisp * 3));
                    mropen2.material.SetFloat(sinHueShiftHash, Mathf.Sin(accDisp * 3));
                }

                // Adds unscaled time times hueSpeed, so these hues keep cycling even when the
                // device is still.
                float floydAccDisp = Mathf.Lerp(lastDisplacement, displacement, Time.unscaledDeltaTime * 2) * hueSpeed + Time.unscaledTime * hueSpeed;
                if (hasFloydResultingHueShift) {
                    mr.material.SetFloat(floydResultingHueShiftHash, floydAccDisp);
                    mropen1.material.SetFloat(floydResultingHueShiftHash, floydAccDisp);
                    mropen2.material.SetFloat(floydResultingHueShiftHash, floydAccDisp);
                }

                if (hasFloydSinHueShift) {
                    mr.material.SetFloat(floydSinHueShiftHash, Mathf.Sin(floydAccDisp * 3));
                    mropen1.material.SetFloat(floydSinHueShiftHash, Mathf.Sin(floydAccDisp * 3));
                    mropen2.material.SetFloat(floydSinHueShiftHash, Mathf.Sin(floydAccDisp * 3));
                }

                if (hasLowDisplacement) {
                    // Gets the smoothed displacement without the hueSpeed factor.
                    mr.material.SetFloat(lowDisplacementHash, Mathf.Lerp(lastDisplacement, displacement, Time.unscaledDeltaTime * 2));
                    mropen1.material.SetFloat(lowDisplacementHash, Mathf.Lerp(lastDisplacement, displacement, Time.unscaledDeltaTime * 2));
                    mropen2.material.SetFloat(lowDisplacementHash, Mathf.Lerp(lastDisplacement, displacement, Time.unscaledDeltaTime * 2));
                }

                lastDisplacement = displacement;

                // Saved after the gyro delta is used, so the next run measures rotation from this
                // point.
                SaveRot();

                lastTime = Time.unscaledTime;
            }
        }

        // Sits outside the setUp and 0.03 s checks, so once CheckProperties has found the
        // property, the time is written every frame.
        if (hasUnscaledTime) {
            mr.material.SetFloat(unscaledTimeHash, Time.unscaledTime);
            mropen1.material.SetFloat(unscaledTimeHash, Time.unscaledTime);
            mropen2.material.SetFloat(unscaledTimeHash, Time.unscaledTime);
        }
    }

    void SaveRot () {
        previousGyroRot = gyro.GetAttitude();
    }
}
