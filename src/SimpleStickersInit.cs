/*
 * When taken from the pool, initializes every StickerSlot on this object and its active children.
 * The other hooks do nothing.
 */
using UnityEngine;

public class SimpleStickersInit : MonoBehaviour, IPoolable {

	// Use this for initialization
	void Start () {
	}

    public void PoolAwake(bool firstTime)
    { }

    public void PoolStart(bool firstTime)
    {
        StickerSlot[] childs = this.GetComponentsInChildren<StickerSlot>();
        foreach (StickerSlot stickSlot in childs)
        {
            stickSlot.Initialize();
        }
    }

    public void PoolOnDestroy(bool realDestroy)
    { }
}
