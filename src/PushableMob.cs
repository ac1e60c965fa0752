/*
 * Lets a mob be shoved. Push slides MobMover's initialPosition by mov over moveDuration, shaped by
 * moveCurve. A rewind event cancels all running pushes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MobMover))]
public class PushableMob : MonoBehaviour, IPushable
{
    [SerializeField] AnimationCurve moveCurve;
    [SerializeField] float moveDuration = 0.2f;
    [SerializeField] bool pushableForBullet = true;

    MobMover mobMover;

    void Start()
    {
        EventDispatcher.onStartRewind += OnStartRewind;
        mobMover = GetComponent<MobMover>();
    }

    void OnDestroy()
    {
        EventDispatcher.onStartRewind -= OnStartRewind;
    }

    public void Push(Vector3 mov, bool forDamage)
    {
        // Pushes are ignored while the component is disabled or the object is inactive. Bullet
        // pushes are also ignored when pushableForBullet is off.
        if(!enabled || !gameObject.activeSelf)
        {
            return;
        }
        if(!pushableForBullet && forDamage)
        {
            return;
        }
        StartCoroutine(Move(mov, moveDuration));
    }

    void OnStartRewind()
    {
        StopAllCoroutines();
    }

    IEnumerator Move(Vector3 movement, float duration)
    {
        float timer = 0f;
        Vector3 iniPos = mobMover.initialPosition;
        Vector3 pos = iniPos;
        while (timer < duration && enabled && gameObject.activeSelf)
        {
            timer += Time.deltaTime;
            // Only the change since the last frame is applied, so overlapping pushes add up. The
            // total shift is mov scaled by the curve's value at the final step.
            Vector3 delta = iniPos + (movement * moveCurve.Evaluate(timer/duration)) - pos;
            pos += delta;
            mobMover.initialPosition += delta;
            yield return null;
        }
    }
}

public interface IPushable
{
    void Push(Vector3 mov, bool forDamage);
}
