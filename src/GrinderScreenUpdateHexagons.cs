/*
 * Keeps exactly one of two hexagon objects active: the completed one when SetCompleted gets true,
 * the other one otherwise.
 */
using UnityEngine;

public class GrinderScreenUpdateHexagons : MonoBehaviour
{
    [SerializeField]
    private GameObject IncompletedHexagon;
    [SerializeField]
    private GameObject CompletedHexagon;

    public void SetCompleted(bool completed)
    {
        if (completed)
        {
            CompletedHexagon.SetActive(true);
            IncompletedHexagon.SetActive(false);
        }
        else
        {
            CompletedHexagon.SetActive(false);
            IncompletedHexagon.SetActive(true);
        }
    }
}
