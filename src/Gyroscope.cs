/*
 * Wraps the device gyroscope as a singleton that starts when needed and switches off when idle.
 * The first IsReady call starts GetGyroReady, which waits up to maxWaitingTime seconds for a
 * non-zero attitude. When a reading arrives, IdleReadyGyro sets ready. It keeps ready set while
 * GyroscopeAvailable, IsReady or GetAttitude keep setting accessed, and turns the gyroscope off
 * after 5 idle seconds. If falseGyro is assigned, IsReady reports true and GetAttitude returns
 * that object's rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gyroscope : Singleton<Gyroscope> {

    public static float maxWaitingTime = 5f;

    private bool ready;
    private float iniTime;
    private bool gettingReady;
    private bool accessed;
    [SerializeField] private GameObject falseGyro;
    private bool available = true;

    void Start () {

        if ( falseGyro != null ) {
            available = true;
        }

        Input.gyro.enabled = true;
        if ( Input.gyro.enabled ) {
            available = true;
        } else {
            available = false;
        }
    }

    public bool GyroscopeAvailable () {
        accessed = true;
        return available;
    }

    public bool IsReady () {
        accessed = true;

        if ( falseGyro != null )
            return true;        

        // gettingReady stops repeated calls from starting a second wait while one is still
        // running.
        if ( available && !ready && !gettingReady )
            StartCoroutine( GetGyroReady() );

        return ready;
    }

    IEnumerator GetGyroReady () {

        gettingReady = true;

        if ( !Input.gyro.enabled )
            Input.gyro.enabled = true;

        Quaternion ori = GyroToUnity(Input.gyro.attitude);

        iniTime = Time.unscaledTime;

        while( Mathf.Abs(ori.x) < 0.001f && Mathf.Abs(ori.y) < 0.001f && Mathf.Abs(ori.z) < 0.001f) {


            ori = GyroToUnity(Input.gyro.attitude);

            if (Time.unscaledTime - iniTime > maxWaitingTime) {
                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }

        if (Mathf.Abs(ori.x) >= 0.001f || Mathf.Abs(ori.y) >= 0.001f || Mathf.Abs(ori.z) >= 0.001f) {
            StartCoroutine( IdleReadyGyro() );
        } else {
            // No reading came in time, so the sensor is turned off. Because ready and gettingReady
            // are both false, a later IsReady call tries again.
            Input.gyro.enabled = false;
        }

        gettingReady = false;
    }

    IEnumerator IdleReadyGyro () {

        ready = true;
        iniTime = Time.unscaledTime;

        while (Time.unscaledTime - iniTime < 5) { // If this function isn't "refreshed" for 5 seconds gyro
                                         // will turn off to save resources (helpful on mobile)
            if ( accessed ) {
                // accessed is cleared at each 0.03 s check, so the 5 second timer restarts only if
                // a caller used the gyroscope since the last check.
                iniTime = Time.unscaledTime;
                accessed = false;
            }

            yield return new WaitForSecondsRealtime(0.03f);
        }


        if (Time.unscaledTime - iniTime >= 5) {
            Input.gyro.enabled = false;
            ready = false;
        }
    }

    public Quaternion GetAttitude() {
        accessed = true;
        if (falseGyro != null )
            return falseGyro.transform.rotation;
        if ( ready )
            return GyroToUnity(Input.gyro.attitude);
        // Returns identity until the sensor is ready, so callers that compute deltas see no
        // rotation.
        return Quaternion.identity;
    }

    private Quaternion GyroToUnity(Quaternion q) {
        return new Quaternion(q.x, q.y, q.z, q.w);
    }
}
