/*
 * Exposes two inspector flags through IReflector: whether bullets are reflected and whether the
 * reflection is random.
 */
using UnityEngine;

public class BulletReflector : MonoBehaviour, IReflector {
	public bool reflectBullets = false;
	public bool randomReflection = false;
	public bool ReflectBullets() {
		return reflectBullets;
	}

	public bool RandomReflection() {
		return randomReflection;
	}
}
