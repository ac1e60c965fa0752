/*
 * Spawns pooled effect prefabs at their anchors by name, and spawns none while a rewind is
 * playing.
 */
using UnityEngine;

public class EffectSpawner : MonoBehaviour
{
    public Effect[] effectList;

    [System.Serializable]
    public struct Effect
    {
        public GameObject go;
        public Transform anchor;
    }

    public void SpawnEffect(string effectName = "effectName")
    {
        if (Rewinder.isRewinding)
            return;

        foreach (Effect effect in effectList)
        {
            // Every entry whose prefab name matches is spawned, so duplicate names produce several
            // effects.
            if (effect.go.name == effectName)
            {
                Pool.Instantiate(effect.go, effect.anchor.position, effect.anchor.rotation);
            }
        }
    }
}
