/*
 * Tracks the mobs of one pooled wave and counts them down as they die. PoolAwake creates the mob
 * set and subscribes Erase to the level, rewind, game-over and restart events; PoolStart sets the
 * remaining count from waveLength. When the last tracked mob dies, the wave drops a powerup if
 * every death came from damage, then returns itself to the pool. Update predicts where the
 * earliest-started mob will be and places an exit portal once that point lies on no playable
 * floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveController : MonoBehaviour, IPoolable {
    [HideInInspector] public int waveLength;
    [HideInInspector] public HashSet<Mob> mobs;

    // Last wave Exit Portal
    [SerializeField] private GameObject finalWavePortalFxPrefab;
    private GameObject finalWavePortalFx;

    /// <summary>
    /// Decremented only for mobs still in the set, so a death reported twice counts once.
    /// </summary>
    int remainingMobs;
    /// <summary>
    /// Cleared by any death not caused by damage.
    /// </summary>
    bool allMobsKilled = true;
    Mob firstMob;
    const float exitPortalLifeTime = 1.0f;
    const float futureTime = 0.2f;
    LevelInfo levelInfo;
    Floor currentFloor;
    /// <summary>
    /// Cached area of currentFloor, so the floor lookup runs again only after the predicted point
    /// leaves it.
    /// </summary>
    Rect currentFloorRect;

    public void PoolAwake(bool firstTime) {
        mobs = new HashSet<Mob>();
        allMobsKilled = true;
        EventDispatcher.onNewLevel += Erase;
        EventDispatcher.onStartRewind += Erase;
        EventDispatcher.onGameOver += Erase;
        EventDispatcher.onRestart += Erase;
    }

    public void PoolStart(bool firstTime) {
        remainingMobs = waveLength;
        levelInfo = Singleton<LevelInfo>.GetInstance ();
    }

    public void PoolOnDestroy(bool realDestroy) {
        EventDispatcher.onNewLevel -= Erase;
        EventDispatcher.onStartRewind -= Erase;
        EventDispatcher.onGameOver -= Erase;
        EventDispatcher.onRestart -= Erase;
    }

    void Update() {
        // Locate wavePortal
        if ( finalWavePortalFxPrefab == null || finalWavePortalFx != null )
            return;

        // Equals(null) also catches a destroyed Unity object whose C# reference is still set.
        if ( firstMob == null || firstMob.Equals(null))
            firstMob = FindFirsMob();

        Vector3 pos = Vector3.zero;
        if ( firstMob != null && !firstMob.Equals(null)) {
            if ( CheckEndFloor(firstMob, out pos) ) {
                // A NaN prediction skips this frame, and the check runs again on the next Update.
                if ( float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z) )
                    return;

                CreateExitPortal(pos);
            }
        }
    }

    void OnDrawGizmosSelected() {
        if ( mobs != null) {
            Gizmos.color = new Color(0,1,0,.2f);
            foreach ( Mob m in mobs )
                Gizmos.DrawSphere( m.transform.position, 2);
        }

        if ( firstMob ) {
            Gizmos.color = new Color(1,0,0,1);
            Gizmos.DrawSphere( firstMob.transform.position, 1);
        }
    }

    void OnDieMob(Mob mob, bool forDamage) {
        if ( !mob )
            return;
        mob.onDie -= OnDieMob;
        if ( !forDamage )
            allMobsKilled = false;

        if ( mobs.Contains(mob) ) {
            remainingMobs--;
            mobs.Remove(mob);
            if ( mob == firstMob )
                firstMob = null;
        }

        // Reached only after waveLength tracked mobs have died. Erase then unsubscribes the
        // handlers and returns the wave to the pool.
        if ( remainingMobs == 0 ) {
            if ( allMobsKilled )
                SpawnPowerup(mob.transform.position);

            Erase();
        }
    }

    public void Add(Mob mob) {
        if (mob != null && !mobs.Contains(mob))
            mobs.Add(mob);
        mob.onDie += OnDieMob;
    }

    void Erase() {
        firstMob = null;
        foreach ( Mob m in mobs )
            m.onDie -= OnDieMob;

        Pool.Destroy( gameObject );

        DestroyExitPortal();
    }

    void SpawnPowerup(Vector3 position) {
        // The wave object is moved to the last dead mob's position before its Dropper, if any, is
        // finished.
        transform.position = position;
        Dropper dropper = GetComponent<Dropper>();
        if (dropper) dropper.Finish(null);
    }

    #region Exit Portal
    void CreateExitPortal(Vector3 pos) {
        if (finalWavePortalFx != null) // Prevent double instantiation
            return;

        finalWavePortalFx = Pool.Instantiate(finalWavePortalFxPrefab, pos, Quaternion.identity);
        StartCoroutine( ActivatePortal(finalWavePortalFx.GetComponent<PortalAnimator>()) );
    }

    IEnumerator ActivatePortal(PortalAnimator portalAnimator) {
        yield return null; // Wait one frame so portal fades in
        portalAnimator.Activate();
    }

    void DestroyExitPortal() {
        if ( finalWavePortalFx != null ) {
            finalWavePortalFx.GetComponent<PortalAnimator>().Deactivate();
            // The portal is deactivated and its LifeTime set to exitPortalLifeTime rather than
            // destroyed here. Clearing the reference lets Update create a new portal.
            finalWavePortalFx.GetComponent<LifeTime>().seconds = exitPortalLifeTime;
            finalWavePortalFx = null;
        }
    }
    #endregion


    Mob FindFirsMob() {
        Mob retMob = null;
        foreach ( Mob mob in mobs ) {
            if ( retMob == null ) {
                retMob = mob;
                continue;
            }

            // The smallest StartTime wins; on a tie, the mob met first in set order is kept.
            if ( retMob.StartTime > mob.StartTime ) {
                retMob = mob;
            }
        }
        return retMob;
    }

    bool CheckEndFloor(Mob mob, out Vector3 outPosition) {
        if ( mob == null) {
            outPosition = Vector3.zero;
            return false;
        }

        var mover = mob.GetComponent<MobMover>();
        // Predicts the mob's position futureTime (0.2 s) past its current lifeTime.
        Vector3 pos = mover.CalculateNewPosition(mover.lifeTime + futureTime); outPosition = pos;

        if (currentFloor != null) {
            if ( !currentFloorRect.Contains( new Vector2(pos.x, pos.z) ) )
                currentFloor = null;
        }

        if ( currentFloor == null) {
            currentFloor = levelInfo.GetPlayableFloor(pos);
        }

        // Returns true, meaning place the portal, only when no playable floor contains the
        // predicted point. Otherwise the floor's area is cached and false is returned.
        if ( currentFloor != null) {
            currentFloorRect = currentFloor.CalculatePlayableArea();
        } else {
            return true;
        }

        return false;
    }
}
