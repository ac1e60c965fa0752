/*
 * Waits for the device accelerometer to give a non-zero reading, then passes on raw acceleration.
 * Start runs a coroutine that polls every 0.01 s of real time. ready becomes true only if some
 * axis reaches 0.001 in magnitude within about 2 seconds; otherwise it stays false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Accelerometer : Singleton<Accelerometer> {
    private bool ready;
    private float iniTime;

    void Start() {
        StartCoroutine( GetAccelRot() );
    }

    public bool IsReady() {
        return ready;
    }

    IEnumerator GetAccelRot() {
        iniTime = Time.unscaledTime;

        Vector3 ori = Input.acceleration;

        while( Mathf.Abs(ori.x) < 0.001f && Mathf.Abs(ori.y) < 0.001f && Mathf.Abs(ori.z) < 0.001f) {
            ori = Input.acceleration;

            if (Time.unscaledTime - iniTime > 2) {
                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }

        if (Mathf.Abs(ori.x) >= 0.001f || Mathf.Abs(ori.y) >= 0.001f || Mathf.Abs(ori.z) >= 0.001f) {
            ready = true;
        }
    }

    public Vector3 GetAcceleration() {
        return Input.acceleration;
    }
}
