/*
 * Lets the EveryplayThumbnailPool take random shots only during a replay. Starting a replay turns
 * shots on. Rewind, game over, returning to the main menu and the end ball being killed turn them
 * off. Shots start disabled, and OnDestroy removes all five handlers.
 */
using UnityEngine;

[RequireComponent(typeof(EveryplayThumbnailPool))]
public class EveryplayThumbnailHandler : MonoBehaviour
{
    EveryplayThumbnailPool pool;

    void Awake()
    {
        pool = GetComponent<EveryplayThumbnailPool>();
        pool.takeRandomShots = false;
        EventDispatcher.onStartReplay += TakeShots;
        EventDispatcher.onStartRewind += DontTakeShots;
        EventDispatcher.onGameOver += DontTakeShots;
        EventDispatcher.onGameOverToMainMenu += DontTakeShots;
        EventDispatcher.onEndBallKilled += DontTakeShots;
    }

    void TakeShots()
    {
        pool.takeRandomShots = true;
    }

    void DontTakeShots()
    {
        pool.takeRandomShots = false;
    }

    void OnDestroy()
    {
        EventDispatcher.onStartReplay -= TakeShots;
        EventDispatcher.onStartRewind -= DontTakeShots;
        EventDispatcher.onGameOver -= DontTakeShots;
        EventDispatcher.onGameOverToMainMenu -= DontTakeShots;
        EventDispatcher.onEndBallKilled -= DontTakeShots;
    }

}
