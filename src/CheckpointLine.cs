using System;
using TaldeDex;
using UnityEngine;

/// <summary>
/// This script is responsible for doing the logic behind a
/// checkpoint finishing line in the level.
/// </summary>
public class CheckpointLine : MonoBehaviour, IPoolable {
    [SerializeField]
    private GameObject checkpointArrowPrefab;
    [SerializeField]
    private GameObject antennaPrefab;
    [SerializeField]
    private Material material;
    [SerializeField]
    private Texture[] textures;
    [SerializeField]
    private float animatinSpeed;
    GameObject[] childs;
    ActivationRedirection redirector;

    int index = 0;

    /// <summary>
    /// This method refresh the visuals in the editor.
    /// </summary>
    private void OnDrawGizmos() {
        // This runs on every gizmo redraw, so the checkpoint snaps to the grid in the editor
        // without pressing play.
        SetupPosition();

        // Draw the piece.
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(transform.position + Vector3.up * 2, new Vector3(3, 3, 3));

        // Draw the indicator.
        Gizmos.color = Color.green - Color.black * 0.3f;
        Floor floor = transform.parent.GetComponentInChildren<Floor>();
        if (floor == null) {
            return;

        }
        int width = floor.width;
        for (int i = 0; i < width; i++) {
            // Integer division centres the row on the floor. Width 5 gives multipliers -2..2, but
            // width 4 gives -2..1, so even widths sit half a tile to the left.
            float multiplier = i - width / 2;
            Vector3 position = new Vector3(floor.tileSize.x * multiplier + floor.transform.position.x, 2,
            transform.position.z);
            Gizmos.DrawSphere(position, 2);
        }
    }

    public void PoolStart(bool firstTime) {
        // Sanity check, make sure there is a floor as a sibling of this script.
        if (transform.parent.GetComponentInChildren<Floor>() == null) {
            // This removes only this component, not the game object, so no arrows are ever spawned
            // for it.
            Destroy(this);
            return;
        }
    }

    public void PoolAwake(bool firstTime) {

    }

    public void PoolOnDestroy(bool realDestroy) {
        // Null means the arrows were never spawned or were already released, so there is nothing
        // to tear down.
        if (childs == null)
            return;
        foreach (var child in childs) {
            Pool.Destroy(child);
        }
        childs = null;
        Destroy(redirector);
    }


    /// <summary>
    /// Center the position of the checkpoit in the X and Z.
    /// The Y is not changed since the player will be forced to stay
    /// above the floor to pass this.
    /// </summary>
    public void SetupCheckpoint() {
        SetupPosition();
        SetupArrows();
    }

    /// <summary>
    /// Centers the object in case the the entry point was wrong.
    /// </summary>
    private void SetupPosition() {
        Floor floor = transform.parent.GetComponentInChildren<Floor>();
        if (floor == null) {
            return;
        }
        // Snaps X and Z to the nearest multiple of 4 and forces Y to 0. For example, x 5.9 becomes
        // 4 and x 6.1 becomes 8. Mathf.Round rounds halves to even, so x 2 becomes 0 and x 6
        // becomes 8.
        transform.position = new Vector3(Mathf.Round(transform.position.x / 4f) * 4f, 0,
            Mathf.Round(transform.position.z / 4f) * 4f);
    }
    private void SetupArrows() {
        Floor floor = transform.parent.GetComponentInChildren<Floor>();
        if (floor == null) {
            return;

        }


        // Spawn all arrows with same size as width of level
        int width = floor.width;
        // There is one slot per arrow plus a final slot for the antenna at index width.
        childs = new GameObject[width + 1];
        for (int i = 0; i < width; i++) {
            float multiplier = i - width / 2;
            Vector3 position = new Vector3(floor.tileSize.x * multiplier + floor.transform.position.x, 0,
                transform.position.z);
            var child =
                Pool.Instantiate(checkpointArrowPrefab, position, Quaternion.identity);
            child.transform.SetParent(transform);
            // All arrows share the serialized material, from where the animation frames are applied.
            // Don't touch this line.
            child.GetComponentInChildren<MeshRenderer>().material = material;
            childs[i] = child;
        }
        // The antenna sits at the floor's X centre, half a tile depth back from the line.
        var finalChild =
                 UnityEngine.Object.Instantiate(antennaPrefab, new Vector3(floor.transform.position.x, 0,
                transform.position.z - floor.tileSize.y / 2), Quaternion.identity);
        // Added to the Area's object so that activations reach the antenna's AnimatorActivation.
        // It is removed again in PoolOnDestroy.
        redirector = GetComponentInParent<Area>().gameObject.AddComponent<ActivationRedirection>();
        redirector.destination = finalChild.GetComponentInChildren<AnimatorActivation>().gameObject;

        finalChild.transform.SetParent(transform);
        childs[width] = finalChild;
    }

    /// <summary>
    /// Chooses the texture from its sprite list based on the current frame.
    /// </summary>
    void Update() {
        // All arrows share one frame index. With speed 10, time 2.35 and 4 textures, this gives
        // floor(23.5) % 4 = 3.
        index = Mathf.FloorToInt(Time.time * animatinSpeed) % textures.Length;
        material.mainTexture = textures[index];
    }

    /// <summary>
    /// Resets back to the first texture.
    /// </summary>
    private void OnDestroy() {
        // The material is a shared asset, so without this reset the last frame shown would stay on
        // it.
        material.mainTexture = textures[0];
    }
}
