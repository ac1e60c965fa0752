/*
 * Keeps a dropped item on a floor, or makes it fall off the level. After PoolStart, Update counts
 * a timer up to delay. When it crosses delay, CheckFloor probes for a floor once, and a hit
 * parents the item to that floor. With no hit, LateUpdate moves the item down, fades its sprites
 * by height and sends it to Pool.Destroy below yLimit. PoolStart resets speed, timer, state and
 * alpha on each reuse.
 */
using UnityEngine;

public class ItemFall : MonoBehaviour, IPoolable
{
    #region Attributes

    //Fall attributes
    private float speed;
    [SerializeField] float timer;

    //State
    bool falling;

    //Rendering
    SpriteRenderer[] spriteRenderers;

    //Cache
    Transform _trans;
    Transform transf { get { if (_trans == null) { _trans = transform; } return _trans; } }

    #endregion

    #region Inspector

    private float startSpeed = 4.0f;
    private float maxSpeed = 50.0f;
    private float aceleration = 50.0f;
    private float delay = 0.3f;

    private bool useYLimit = true;
    private float yLimit = -40.0f;

    private float yStartFadeout = -4.0f;
    private float yEndFadeout = -20.0f;

    [SerializeField] Vector3[] chackFloorPoints = new Vector3[]
    {
        new Vector3(- 1.0f, 0.0f, 0.0f),
        new Vector3(+ 1.0f, 0.0f, 0.0f)
    };
    #endregion

    #region Fall

    void Update()
    {
        //Wait until we confirm that there is no floor under the coin
        if (timer < delay)
        {
            timer += Time.deltaTime;
            // The floor check runs only on the frame the timer first reaches delay; after that the
            // timer is no longer below delay, so a landed item is never checked again.
            if (timer >= delay)
            {
                if (!CheckFloor()) { falling = true; }
            }
        }
    }

    void LateUpdate()
    {
        //Move downwards like a lightweight rigidbody
        if (falling)
        {
            // Speed starts at 4 and gains 50 per second, clamped to 4..50; e.g. after 0.5 s of
            // falling it is 4 + 25 = 29, and it reaches the cap after about 0.92 s.
            speed = Mathf.Clamp(speed + aceleration * Time.deltaTime, startSpeed, maxSpeed);
            transf.position += Vector3.down * speed * Time.deltaTime;

            //Destroy automaticly cause fell too low
            if (useYLimit && CheckYLimit()) { Pool.Destroy(gameObject); }

            //Fade out
            float percent = (transf.position.y - yStartFadeout) / (yEndFadeout - yStartFadeout);
            // percent is 0 at y = -4 and 1 at y = -20, e.g. y = -12 gives -8 / -16 = 0.5 and alpha
            // 0.5; Mathf.Lerp clamps percent, so alpha stays 1 above -4.
            SetAlpha(Mathf.Lerp(1.0f, 0.0f, percent));
        }
    }

    #endregion

    #region Stabilizer

    private bool CheckFloor()
    {
        if (AttachToFloor(transf.position)) { return true; }
        // The centre is probed first, then each offset in world space; the first probe that finds
        // a floor wins.
        foreach (Vector3 extra in chackFloorPoints)
        {
            if (AttachToFloor(transf.position + extra)) { return true; }
        }
        return false;
    }

    private bool AttachToFloor(Vector3 pos)
    {
        Floor floor = Singleton<LevelInfo>.GetInstance().GetPlayableFloor(pos);
        if (floor == null) { return false; }

        // As a child, the item follows that floor's transform.
        transf.SetParent(floor.transform);
        return true;
    }

    private void DetachFloor()
    {
        transf.SetParent(null);
    }

    #endregion

    #region Fall Checker

    private bool CheckYLimit()
    {
        return transf.position.y < yLimit;
    }

    #endregion

    #region Gizmos

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(this.transform.position, 0.3f);
        foreach (Vector3 extra in chackFloorPoints)
        {
            Gizmos.DrawSphere(this.transform.position + extra, 0.3f);
        }
    }

    #endregion

    #region Pooling

    public void PoolAwake(bool firstTime)
    {

    }

    public void PoolStart(bool firstTime)
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        speed = startSpeed;
        timer = 0.0f;
        falling = false;
        SetAlpha(1.0f);
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        SetAlpha(1.0f);
        // On pooled reuse the item is unparented so it isn't left under the floor it sat on; a
        // real destroy skips this.
        if (!realDestroy) { DetachFloor(); }
        Pool.WeakDestroy(this.gameObject);
    }

    #endregion

    #region Fade out

    void SetAlpha(float alpha)
    {
        // spriteRenderers is only filled by PoolStart, so earlier calls do nothing.
        if (spriteRenderers == null || spriteRenderers.Length == 0) { return; }
        foreach (SpriteRenderer sr in spriteRenderers)
        {
            // The Equals(null) test also catches renderers Unity has destroyed while a reference
            // is still held.
            if (sr == null || sr.Equals(null)) { continue; }
            Color color = sr.color;
            if (color.a != alpha)
            {
                color.a = alpha;
                sr.color = color;
            }
        }
    }

    #endregion
}
