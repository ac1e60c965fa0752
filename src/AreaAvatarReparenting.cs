using UnityEngine;

// Script encargado de asignar como padre a las plataformas que están contrarrestradas por la rotación espacial, para que se comporte correctamente, también a los enemigos
public class AreaAvatarReparenting : MonoBehaviour, IAreaPreciseActivable
{
    private Floor floor;

    void Awake()
    {
        // A Floor must exist among the children.
        floor = GetComponentInChildren<Floor>();
    }

    public void OnActivation(GameObject activator)
    {
        // The entering object follows the floor's movement and rotation until it leaves, then
        // returns to the scene root.
        activator.transform.SetParent(floor.transform);
    }

    public void OnDeactivation(GameObject activator)
    {
        activator.transform.SetParent(null);
    }
}
