/*
 * Advances the assigned particle system by unscaled delta time each frame, so it keeps playing
 * regardless of Time.timeScale.
 */
using UnityEngine;

/// <summary>
/// source https://forum.unity.com/threads/is-it-possible-to-run-particle-system-on-unscaledtime.486468/ 
/// </summary>
public class UnscaledTimeParticle : MonoBehaviour
{
    [SerializeField] private ParticleSystem particleSystem;
	
    private void LateUpdate ()
    {
	    if (particleSystem != null)
		    particleSystem.Simulate (Time.unscaledDeltaTime, true, false);
    }
}
