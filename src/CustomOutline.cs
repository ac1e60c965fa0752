/*
 * Outline effect for UI graphics, built on Unity's Shadow effect, that draws eight offset, tinted
 * copies of the mesh behind the original.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CustomOutline : Shadow
{
    [SerializeField] private bool softEdges = true;

	public CustomOutline()
	{

	}
    
	public override void ModifyMesh(VertexHelper vh) 
	{
        if (!IsActive())
            return;

        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        int start = 0;
        // The final stream holds nine copies, eight outline offsets plus the original, so capacity
        // is reserved once up front.
        int end = verts.Count * 9;

        if (verts.Capacity < end) verts.Capacity = end;

        start = 0;
        end = verts.Count;
        // Soft edges push the four axis-aligned copies 1.3 times further than the diagonal ones: a
        // distance of (1, 1) gives ±1.3 on each axis.
        float e = softEdges ? 1.3f : 1f;
        // Each call tints the range from start to the current end in place and appends an untinted
        // copy of it. The original therefore always sits in the last block and is emitted after
        // all eight outline copies.
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * e, 0f);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, - effectDistance.x * e, 0f);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, effectDistance.y * e);

        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, -effectDistance.y * e);

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
