// Stands in for the Unity engine: UnityEngine.UI.VertexHelper (the vertices and triangles of a UI mesh).
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		// One vertex per triangle corner.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			for (int i = 0; i < m_Indices.Count; i++)
			{
				stream.Add(m_Vertices[m_Indices[i]]);
			}
		}

		// Every three vertices make a triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null) return;
			int offset = m_Vertices.Count;
			for (int i = 0; i < verts.Count; i++)
			{
				m_Vertices.Add(verts[i]);
				m_Indices.Add(offset + i);
			}
		}
	}
}
