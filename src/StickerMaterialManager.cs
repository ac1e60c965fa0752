/*
 * Puts one material on whichever of an Image and a Renderer this object has, then lets any
 * StickerShaderShifter react to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerMaterialManager : MonoBehaviour {
	
	public void SetMaterial(Material mat) {
		Image image = GetComponent<Image>();
		Renderer renderer = GetComponent<Renderer>();
		if (image != null)
			image.material = mat;
		if (renderer != null)
			renderer.material = mat;
		
		StickerShaderShifter shifter = GetComponent<StickerShaderShifter>();
		if (shifter != null)
			shifter.MaterialSet();
	}
}
