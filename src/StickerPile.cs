/*
 * Displays one sticker kind as a pile of stacked world-space sprites, plus screen-space UI that
 * follows the pile. Initialize enables one sprite per owned copy counted in the store inventory.
 * If the kind is not owned, it shows a single sprite. It spawns a numeric counter when the number
 * of copies reaches the number of sprites. It also spawns a description button. Each LateUpdate
 * projects world points through the main camera into canvas coordinates to reposition the button
 * and any counter. Spawned UI is parented under counterParent, which AlbumArea sets.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;
using UnityEngine.Serialization;

public class StickerPile : MonoBehaviour
{
    public Sticker kind;

    public string stickerDescription;

    [SerializeField] SpriteRenderer sprite;

    [SerializeField] GameObject counterObj;

    [SerializeField] GameObject btnObj;

    [SerializeField] Transform counterPivot;

    [HideInInspector] public Transform counterParent;

    IStore store;

    SpriteRenderer[] spriteRenderers;

    RectTransform uiRectTransform;
    RectTransform counterRectTransform;

    Vector2 canvasPivotToViewport;

    Vector2 counterPosViewport;

    Vector2 btnCenter;

    RectTransform btnRectTransform;

    Vector2 btnPosToViewport;

    int count = 0;

    bool counterActive = false;

	void Awake()
	{
		II18NSupport localizator = Services.GetInstance().GetI18NSupport();
		// Replaces the key held in stickerDescription with its localized text, so afterwards the
		// field holds text, not the key.
		stickerDescription = localizator.LocalizeString(stickerDescription);
	}

    void Start()
    {
        // The first Canvas found supplies the reference size for ViewportToCanvas.
        uiRectTransform = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        store = Services.GetInstance().GetStore();
        Initialize();
    }

    /// <summary>
    /// Needs store and uiRectTransform from Start. HandleStickersAndHide calls this again to
    /// refresh the pile.
    /// </summary>
    public void Initialize()
    {
        string name = kind.ToString();
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		CreateButton();

        if (Singleton<StickerManager>.GetInstance().IsOwned(kind))
        {
            count = store.CountInventory(name);

            // Enables the first count renderers, e.g. 5 renderers and count 2 show two.
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].enabled = false;
                if (i < count)
                {
                    spriteRenderers[i].enabled = true;
                }
            }

            // Fires when count reaches the renderer total, e.g. 5 renderers and count 5 or more,
            // where the stack alone cannot show the number.
            if (count > (spriteRenderers.Length - 1))
            {
                InstantiateCounter();		
            }
        }
        else
        {
            // Unowned kinds enable only the first sprite. The others keep their current state.
            spriteRenderers[0].enabled = true;
        }
    }

    void LateUpdate()
    {
        // The counter moves only once one exists, while the button is moved every frame.
        if (counterActive)
        {
            UpdateCounterPos();
        }

        UpdateBtnPos();
    }

    void InstantiateCounter()
    {
        // Destroys any earlier counter, so a repeated Initialize leaves only one.
        if (counterRectTransform != null)
        {
            Destroy(counterRectTransform.gameObject);
        }

        counterActive = true;
        canvasPivotToViewport = Camera.main.WorldToViewportPoint(counterPivot.position);
        GameObject s = Instantiate<GameObject>(counterObj);
        s.transform.SetParent(counterParent);
        s.GetComponentInChildren<Text>().text = count.ToString();
        counterPosViewport = ViewportToCanvas(canvasPivotToViewport);
        counterRectTransform = s.GetComponent<RectTransform>();
        counterRectTransform.anchoredPosition = counterPosViewport;
    }

    Vector2 ViewportToCanvas(Vector2 point)
    {
        // Maps viewport coordinates (0 to 1) to offsets from the canvas centre. With a 1000×600
        // canvas, viewport (0.75, 0.5) becomes (250, 0).
        return new Vector2((point.x * uiRectTransform.sizeDelta.x) - (uiRectTransform.sizeDelta.x * 0.5f),
            (point.y * uiRectTransform.sizeDelta.y) - (uiRectTransform.sizeDelta.y * 0.5f));
    }

    void UpdateCounterPos()
    {
        canvasPivotToViewport = Camera.main.WorldToViewportPoint(counterPivot.position);
        counterPosViewport = ViewportToCanvas(canvasPivotToViewport);
        counterRectTransform.anchoredPosition = counterPosViewport;
    }

    void UpdateBtnPos()
    {
        Vector2 viewport = Camera.main.WorldToViewportPoint(sprite.transform.position);
        btnPosToViewport = ViewportToCanvas(viewport);
        btnRectTransform.anchoredPosition = btnPosToViewport;
    }

    void CreateButton()
    {
        btnCenter = Camera.main.WorldToViewportPoint(sprite.transform.position);
        GameObject btn = Instantiate<GameObject>(btnObj);
        DescriptionButton descBtn = btn.GetComponent<DescriptionButton>();
        descBtn.pressedButton = ConfigureDescriptionScreen;
        btn.transform.SetParent(counterParent);
        btnPosToViewport = ViewportToCanvas(btnCenter);
        btnRectTransform = btn.GetComponent<RectTransform>();
        btnRectTransform.anchoredPosition = btnPosToViewport;
    }

    public void ConfigureDescriptionScreen()
    {
    }
}
