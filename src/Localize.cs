/*
 * On Start, passes this GameObject to the i18n service's LocalizeGameObject.
 */
using UnityEngine;
using TaldeDex;

public class Localize : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        Services services = Services.GetInstance();
        services.GetI18NSupport().LocalizeGameObject(gameObject);
    }
}
