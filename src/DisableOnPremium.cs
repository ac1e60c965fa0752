/*
 * Declares an empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

public class DisableOnPremium : MonoBehaviour
{

}
