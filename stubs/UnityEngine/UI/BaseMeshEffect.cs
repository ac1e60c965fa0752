// Stands in for the Unity engine: UnityEngine.UI.BaseMeshEffect (a component that changes the mesh a
// Graphic builds; the mesh is built only for drawing, so here it runs when the host or a test calls
// ModifyMesh).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
