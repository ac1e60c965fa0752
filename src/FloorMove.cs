/*
 * Moves a floor back and forth by displacement in a four-phase loop: it waits stillTime at the
 * start, slides for moveTime, waits at the far end and slides back. The component is disabled at
 * pool start. The replay-start event enables it and resets its clock, and end of rewind or restart
 * disables it again. Floor.isClosed is true while the floor slides.
 */
using UnityEngine;
using TaldeDex;

public class FloorMove : MonoBehaviour, IPoolable
{
    [SerializeField]
    float stillTime;
    [SerializeField]
    float moveTime;
    [SerializeField]
    Vector3 displacement;

    Floor floor;
    Vector3 initialPosition;

    float cicleTotalTime;

    private float currentTime;


    private void Awake()
    {
        floor = GetComponent<Floor>();

		floor.isStatic = false;

        // Full loop length: two waits plus two slides.
        cicleTotalTime = stillTime * 2 + moveTime *2;

        EventDispatcher.onStartReplay += Replay;
        EventDispatcher.onEndRewind += EndRewind;

        EventDispatcher.onRestart += EndRewind;
    }

    private void OnDestroy()
    {
        EventDispatcher.onStartReplay -= Replay;
        EventDispatcher.onEndRewind -= EndRewind;

        EventDispatcher.onRestart -= EndRewind;
    }

    public void PoolStart(bool firstTime)
    {
        this.enabled = false;
        // The resting position is taken at pool start and put back by PoolOnDestroy.
        initialPosition = this.transform.position;
    }

    public void PoolAwake(bool firstTime) { }

    public void PoolOnDestroy(bool realDestroy)
    {
        this.transform.position = initialPosition;
    }

    void Replay()
    {
        this.enabled = true;
        currentTime = 0;
    }
    void EndRewind()
    {
        this.enabled = false;
    }

    void Update()
    {
        // While rewinding, the clock runs backwards and can go negative.
        currentTime += Time.deltaTime * ( Rewinder.isRewinding ? -1 : 1 );
        
        // The floor-based wrap keeps phase time between zero and the cycle length even for
        // negative clocks: with stillTime 1 and moveTime 2 the cycle is 6, and a clock of -1 maps
        // to 5, halfway through the return slide.
        float currentCircleTime = currentTime - Mathf.Floor(currentTime / cicleTotalTime)*cicleTotalTime;
        
        if (currentCircleTime < stillTime)
        {
            floor.isClosed = false;
            this.transform.position = initialPosition;
        }
        else
        { 
            currentCircleTime -= stillTime;

            if (currentCircleTime < moveTime)
            {
                floor.isClosed = true;
                this.transform.position = Vector3.Lerp( initialPosition, initialPosition + displacement, currentCircleTime / moveTime);
            }
            else
            {
                currentCircleTime -= moveTime;

                if (currentCircleTime < stillTime)
                {
                    floor.isClosed = false;
                    this.transform.position = initialPosition + displacement;
                }
                else
                {
                    currentCircleTime -= stillTime;

                    if (currentCircleTime < moveTime)
                    {
                        floor.isClosed = true;
                    }

                    this.transform.position = Vector3.Lerp(initialPosition + displacement, initialPosition, currentCircleTime / moveTime);
                }
            }
        }
    }
}
