/*
 * Turns the whole pack and both open pack halves to face target plus offset, at most once every
 * 0.03 s of real time. Each rotation slerps a step of unscaledDeltaTime * 8 toward the look
 * direction, so the models ease after a moving target. SetTarget changes what they follow.
 */
using UnityEngine;

public class StickerPackGyroRotation : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private Transform wholePack;
    [SerializeField] private Transform openPack1;
    [SerializeField] private Transform openPack2;
    [SerializeField] private Transform glow;
    [SerializeField] private Vector3 offset;
    
    private float lastTime;

    public void SetTarget (Transform tar) {
        target = tar;
    }

    void LateUpdate () {
        if ( Time.unscaledTime < lastTime + 0.03f )
            return;

        wholePack.rotation = Quaternion.Slerp(wholePack.rotation, Quaternion.LookRotation((target.position + offset) - wholePack.position), Time.unscaledDeltaTime * 8);
        openPack1.rotation = Quaternion.Slerp(openPack1.rotation, Quaternion.LookRotation((target.position + offset) - openPack1.position), Time.unscaledDeltaTime * 8);
        openPack2.rotation = Quaternion.Slerp(openPack2.rotation, Quaternion.LookRotation((target.position + offset) - openPack2.position), Time.unscaledDeltaTime * 8);

        lastTime = Time.unscaledTime;
    }
}
