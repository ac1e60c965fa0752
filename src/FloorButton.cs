/*
 * Acts as a pressure plate that counts qualifying avatars inside its trigger. It notifies
 * IFloorButtonReceiver components when that count reaches avatarsRequired or drops below it. Enter
 * and exit events update the count and sprite, but only crossing the threshold plays a sound and
 * calls OnPushDown or OnPushUp on the receivers chosen by EventRange. Pool callbacks clear the
 * sprite, count and activated flag for reuse.
 */
using UnityEngine;
using TaldeDex;



public class FloorButton : MonoBehaviour, IPoolable
{
    public enum EventRange
    {
        Self,
        Area
    }

	const string BUTTON_UP_SFX_EVENT = "env_button_off";
	const string BUTTON_DOWN_SFX_EVENT = "env_button_on";


    [SerializeField]
    Sprite pressedSprite;
    [SerializeField]
    Sprite unpressedSprite;
    [SerializeField]
	int avatarsRequired = 1;

    [SerializeField]
    private bool onlyPlayerCanPress;

    [SerializeField]
    private FloorButton.EventRange range;

    private SpriteRenderer spriteRenderer;
    private int avatarsOnButton;
    private bool activated;

    void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        if (unpressedSprite == null)
        {
            unpressedSprite = spriteRenderer.sprite;
        }
    }

    void Start()
    {
        avatarsOnButton = 0;
    }

    void OnTriggerEnter(Collider collider)
    {
        Avatar avatar = collider.GetComponent<Avatar>();

        if (avatar)
        {
            // When onlyPlayerCanPress is set, non-player avatars are ignored on both enter and
            // exit, which keeps the count balanced.
            if (avatar.isPlayerControlled || !onlyPlayerCanPress)
            {
                avatarsOnButton++;
                spriteRenderer.sprite = pressedSprite;

                // Example: with avatarsRequired 2, the first avatar only swaps the sprite; the
                // second raises the count to 2 and is the avatar passed to OnPushDown.
                if (!activated && avatarsOnButton >= avatarsRequired)
                {
                    activated = true;

					WwiseEventManager.SendSFXEvent(BUTTON_DOWN_SFX_EVENT, base.gameObject, true);

                    foreach (IFloorButtonReceiver receiver in FindReceivers())
                    {
                        receiver.OnPushDown(avatar);
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        Avatar avatar = collider.GetComponent<Avatar>();

        if (avatar)
        {
            if (avatar.isPlayerControlled || !onlyPlayerCanPress)
            {
                avatarsOnButton--;

                if (avatarsOnButton <= 0)
                {
                    spriteRenderer.sprite = unpressedSprite;
                }

                // Release fires as soon as the count falls below the requirement: with 2 required,
                // one avatar leaving sends OnPushUp while the sprite stays pressed for the one
                // still standing.
                if (activated && avatarsOnButton < avatarsRequired)
                {
                    activated = false;

					WwiseEventManager.SendSFXEvent(BUTTON_UP_SFX_EVENT, base.gameObject, true);

                    foreach (IFloorButtonReceiver receiver in FindReceivers())
                    {
                        receiver.OnPushUp(avatar);
                    }
                }
            }
        }
    }

    private IFloorButtonReceiver[] FindReceivers()
    {
        switch( range )
        {
            case EventRange.Self: return GetComponentsInChildren<IFloorButtonReceiver>();
            // Area range reaches every receiver under the enclosing Area, including ones on other
            // objects.
            case EventRange.Area: return GetComponentInParent<Area>().GetComponentsInChildren<IFloorButtonReceiver>();
            default: return new IFloorButtonReceiver[ 0 ];
        }
    }

    public void PoolAwake(bool firstTime)
    {
        spriteRenderer.sprite = unpressedSprite;
    }

    public void PoolStart(bool firstTime)
    {
        activated = false;
        avatarsOnButton = 0;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        
    }

    public void SetSprite(bool pressed)
    {
        spriteRenderer.sprite = pressed ? pressedSprite : unpressedSprite;
    }
}
