// Stands in for the Unity engine: UnityEngine.UI.IMeshModifier.
namespace UnityEngine.UI
{
	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}
}
