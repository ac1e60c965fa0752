/*
 * Moves this object's local position as the device tilts, which makes it a target that can follow
 * motion. Start stores the starting local position and runs a coroutine that waits for the
 * gyroscope and accelerometer singletons, chooses one as the source and sets setUp. After that,
 * LateUpdate runs at most once every 0.03 s of real time. Each run adds the motion since the last
 * run, clamps the result to the maxRot ranges and, if asked, eases it back toward the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GyroRotationTarget : MonoBehaviour
{
    [SerializeField] private Gyroscope gyro;
    [SerializeField] private Accelerometer accel;
    [SerializeField] private bool invert;
    [SerializeField] [Range(0, 4000)] private float maxRotX = 2000f;       
    [SerializeField] [Range(0, 4000)] private float maxRotY = 1500f;       
    [SerializeField] private bool returnToOrigin = true;       

    private bool usingAccel;
    private Vector3 originalTargetLocalPos;

    private bool setUp;
    private float lastTime;

    private Quaternion previousGyroRot;
    private Vector3 lastAcceleration;

    void Start() {
        originalTargetLocalPos = transform.localPosition;
        StartCoroutine( SetRotationSource() );
    }

    IEnumerator SetRotationSource () {

        // Retries every 0.03 s until both references are non-null.
        while ( gyro == null || accel == null ) {
            gyro = Singleton<Gyroscope>.GetInstance();
            accel = Singleton<Accelerometer>.GetInstance();
            yield return new WaitForSecondsRealtime(0.03f);
        }

        // The gyroscope is used when it is available but not yet ready. The accelerometer is used
        // when no gyroscope is available. If the gyroscope is already ready, usingAccel keeps its
        // default of false.
        if ( !gyro.IsReady() && gyro.GyroscopeAvailable() ) { 

            usingAccel = false;
            while ( !gyro.IsReady() )
                yield return new WaitForSecondsRealtime(0.01f);

        } else if ( !gyro.GyroscopeAvailable() ) {
            
            usingAccel = true;
            while ( !accel.IsReady() )
                yield return new WaitForSecondsRealtime(0.01f);
        }

        setUp = true;

    }

    void LateUpdate () {
        if (!setUp)
            return;
        
        if ( Time.unscaledTime < lastTime + 0.03f )
            return;

        if (!usingAccel) {
            // This is the rotation since the previous run. Angles above 180 become negative, so
            // 350 degrees counts as -10, and each degree moves the target 60 units.
            Quaternion rot = Quaternion.Inverse(previousGyroRot) * gyro.GetAttitude();
            
            transform.localPosition -= 
                    new Vector3(
                            rot.eulerAngles.y <= 180 ? rot.eulerAngles.y : rot.eulerAngles.y - 360, 
                            -(rot.eulerAngles.x <= 180 ? rot.eulerAngles.x : rot.eulerAngles.x - 360), 0) * 60 * (invert ? -1 : 1);
        }

        if ( usingAccel ) { // Using accel data

            Vector3 val = accel.GetAcceleration();
            // Only the change in acceleration moves the target, scaled by 550 on x and 650 on y.
            Vector3 rot = val - lastAcceleration;
            transform.localPosition += new Vector3(rot.x * 550, rot.y * 650f, 0) * (invert ? -1 : 1);

            lastAcceleration = val;
        }

        // With t = unscaledDeltaTime * 2, each run pulls the clamped position a small step toward
        // the start. At 60 fps the step is about 0.033.
        if ( returnToOrigin )
            transform.localPosition = Vector3.Slerp( 
                                                new Vector3(
                                                    Mathf.Clamp(transform.localPosition.x, -maxRotX, maxRotX),
                                                    Mathf.Clamp(transform.localPosition.y, -maxRotY, maxRotY),
                                                    transform.localPosition.z),
                                                 originalTargetLocalPos, 
                                                 Time.unscaledDeltaTime * 2); 
            else
            transform.localPosition = new Vector3(
                                                Mathf.Clamp(transform.localPosition.x, -maxRotX, maxRotX),
                                                Mathf.Clamp(transform.localPosition.y, -maxRotY, maxRotY),
                                                transform.localPosition.z); 


        // The attitude is saved after every run, so the next gyro delta is measured from this one.
        SaveRotation();

        lastTime = Time.unscaledTime;
    }

    void SaveRotation () {
        previousGyroRot = gyro.GetAttitude();
    }
}
