// Stands in for the Unity engine: UnityEngine.UI.Shadow, with Unity's mesh algorithm.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get { return m_EffectColor; }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
		}

		// Appends an untouched copy of verts[start..end) and turns the originals into the shadow:
		// moved by (x, y) and recoloured, keeping the graphic's alpha.
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int neededCapacity = verts.Count + end - start;
			if (verts.Capacity < neededCapacity) verts.Capacity = neededCapacity;

			for (int i = start; i < end; ++i)
			{
				UIVertex vt = verts[i];
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
				Color32 newColor = color;
				if (m_UseGraphicAlpha) newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				vt.color = newColor;
				verts[i] = vt;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			List<UIVertex> output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
