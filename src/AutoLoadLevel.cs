/*
 * Loads the scene named newLevel as soon as this object starts.
 */
using UnityEngine;

public class AutoLoadLevel : MonoBehaviour 
{
    [SerializeField]
    string newLevel = null;

    private void Start()
    {
        TaldeDex.Services.LoadScene(newLevel);
    }
}
