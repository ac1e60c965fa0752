/*
 * Copies the background sprite's sorting layer and order to the text renderer so both draw
 * together, once at play start or in edit mode whenever force is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NewDiscoveryTag : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer background;
    [SerializeField]
    private Renderer textMesh;
    [Space]
    public bool force = false;

    void Start() {
        if (Application.isPlaying) {
            Configure();
        }
    }

    void Update() {
        if (force) {
            // Clearing force first makes one tick apply the copy exactly once.
            force = false;
            Configure();
        }
    }

    private void Configure() {
        textMesh.sortingLayerID = background.sortingLayerID;
        textMesh.sortingOrder = background.sortingOrder;
    }

}
