/*
 * Loads the scene named in prevScene when run through IExecutable.
 */
using UnityEngine;


public class GotoSceneExecutable : MonoBehaviour, IExecutable
{
    [SerializeField]
    private string prevScene;

    public void Execute()
    {
        Loading.LoadScene(prevScene);
    }
}
