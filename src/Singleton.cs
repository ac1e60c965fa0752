/*
 * Base class for scene singletons. The first instance to wake becomes the shared instance, and any
 * later instance destroys its whole GameObject.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T GetInstance()
    {
        // Equals(null) catches a destroyed Unity object, and a new one is then searched for in the
        // scene. The result can be null.
        if (instance == null || instance.Equals(null))
            instance = FindObjectOfType<T>();

        return instance;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this as T)
        {
            DestroyImmediate(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if(instance == this)
        {
            // Only the owning instance clears the field, so destroying a duplicate leaves it set.
            instance = null;
        }
    }
}
