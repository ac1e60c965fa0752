/*
 * On start, applies the serialized sorting order and the sorting layer, looked up by name, to this
 * object's Renderer if it has one.
 */
using UnityEngine;

public class TextMeshLayer : MonoBehaviour
{
    public int SortLayer;
    public string SortingLayerID;
	
	private void Start()
	{
		var renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null)
		{
			var layerId = SortingLayer.GetLayerValueFromName(SortingLayerID);
			renderer.sortingOrder = SortLayer;
			renderer.sortingLayerID = layerId;
		}
	}
}
