using UnityEngine;
using System.Collections;

public class StickerShaderCalculator : Singleton<StickerShaderCalculator>
{
    [SerializeField]
    float activeDuration = 5f; //How much time it takes with the calculator active before it is deactivated

    //Accelerometer and Gyroscope:

    Gyroscope gyro;
    Accelerometer accel;
    [HideInInspector]
    public bool usingAccel;
    //Shader and displacements:

    static int hueSpeedHash;
    static int resultingHueShiftHash;
    static int sinHueShiftHash;
    static int effectTexColorTextureHash;
    static int lowDisplacementHash;
    Vector2 temp = new Vector2();


    //Accelerometer:
    Vector3 lastAcceleration;

    //Orientation:
    bool oriSet = false;

    //Control:
    bool setUp = false;
    bool settingUp = false;
    float lastTime = 0f;
    float iniTime;
    float newDisplacement;
    float lastAccess;
    Quaternion relative;
    Quaternion currentGyroRot;
    Quaternion previousGyroRot;

    //Set the gyroscope and accelerometer as a source for the shader to read displacements (if it is available).
    void Start()
    {
        gyro = Singleton<Gyroscope>.GetInstance();
        accel = Singleton<Accelerometer>.GetInstance();
        StartCoroutine(SetSource());
    }

    IEnumerator SetSource()
    {
        settingUp = true;
        if (!gyro.IsReady() && gyro.GyroscopeAvailable())
        {
            usingAccel = false;
            iniTime = Time.unscaledTime;
            while (!gyro.IsReady())
            {
                if (Time.unscaledTime - iniTime > Gyroscope.maxWaitingTime)
                {
                    settingUp = false;
                    break;
                }
                yield return null;
            }
        }
        else if (!gyro.GyroscopeAvailable())
        {
            usingAccel = true;
            iniTime = Time.unscaledTime;
            while (!accel.IsReady())
            {
                if (Time.unscaledTime - iniTime > Gyroscope.maxWaitingTime)
                {
                    settingUp = false;
                    break;
                }
                yield return null;
            }
        }
        if (gyro.IsReady() || accel.IsReady())
        {
            setUp = true; //Gyroscope started and able to read angles
            settingUp = false;
        }

    }

    public float GetNewDisplacement(float scrollShaderSpeed)
    {

        lastAccess = Time.unscaledTime; //Time since the last time someone called for GetNewDisplacement.

        if (!setUp && !settingUp)
        {
            temp = Vector2.zero; //Reset angles and start setting up
            StartCoroutine(SetSource());
            return 0f;
        }

        newDisplacement = Mathf.Sqrt(Mathf.Pow((temp * scrollShaderSpeed / 300f).y, 2) + Mathf.Pow((temp * scrollShaderSpeed / 300f).x * 2f, 2)); //Set here differences in velocity (x2 for x to simulate the same velocity as in y, since we want the effect to be even in all directions)
        return newDisplacement;
    }

    void LateUpdate()
    {
        if (Time.unscaledTime >= lastAccess + activeDuration) //If the last call for GetNewDisplacement was more than activeDuration
        {
            setUp = false; //Deactivate the calculator to save battery
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.X))
        { //You can send it to sleep mode with the X key too to see how it does it.
            setUp = false;
        }
#endif

        //Update "temp" to the desired velocity (that represents how much we've rotated the object)
        if (Time.unscaledTime >= lastTime + 0.03f && setUp)
        { //Read from Gyroscope and Accelerometer around every 0.03 seconds

            //Using the gyroscope  
            if (!usingAccel)
            {
                currentGyroRot = gyro.GetAttitude();
                relative = Quaternion.Inverse(previousGyroRot) * currentGyroRot;
                temp += new Vector2(relative.eulerAngles.y <= 180f ? relative.eulerAngles.y : relative.eulerAngles.y - 360,
                    -(relative.eulerAngles.x <= 180f ? relative.eulerAngles.x : relative.eulerAngles.x - 360));
                previousGyroRot = currentGyroRot;
            }

            //Using the accelerometer
            if (usingAccel)
            {
                Vector3 a = accel.GetAcceleration();
                Vector3 dAcc = a - lastAcceleration;
                temp += new Vector2(dAcc.x / 5f, dAcc.y / 5f);
                lastAcceleration = a;
            }

            lastTime = Time.unscaledTime;
        }

    }
}
