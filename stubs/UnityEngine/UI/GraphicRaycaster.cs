// Stands in for the Unity engine: UnityEngine.UI.GraphicRaycaster. Hits on graphics come from what
// is drawn on screen; nothing is drawn here, so a raycast finds nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}
}
