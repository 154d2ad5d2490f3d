/*
 * Emits the same four-vertex segment quad as the cut variant, then a second quad whose four
 * vertices all sit at p3 for the joint with the next segment. The joint vertices carry p3's widths
 * and its neighbours p2 and p4, so they can be spread into a joint shape. Until they are moved,
 * they have no area.
 */
using UnityEngine;

namespace VectorShapes
{
	public class FillMeshGeneratorGPU : IStrokeMeshGenerator
	{
		public void DrawPoints(VertexHelper vertexHelper, VertexInfo p1, VertexInfo p2, VertexInfo p3, VertexInfo p4)
		{
			vertexHelper.AddVert(p2.position, p2.color, new Vector2(p2.posOnLine, 0),
								 new Vector4(0, p1.strokeWidth, p2.strokeWidth, p3.strokeWidth), p1.position, p3.position);

			vertexHelper.AddVert(p2.position, p2.color, new Vector2(p2.posOnLine, 1),
								new Vector4(1, p1.strokeWidth, p2.strokeWidth, p3.strokeWidth), p1.position, p3.position);

			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 1),
								new Vector4(2, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 0),
								new Vector4(3, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddQuadTriangles(0);

			// Corner numbers 4–7 continue past the segment's 0–3, telling these joint vertices
			// apart from the segment's end vertices at the same point.
			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 0),
								new Vector4(4, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 1),
								new Vector4(5, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 1),
								new Vector4(6, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddVert(p3.position, p3.color, new Vector2(p3.posOnLine, 0),
								new Vector4(7, p2.strokeWidth, p3.strokeWidth, p4.strokeWidth), p2.position, p4.position);

			vertexHelper.AddQuadTriangles(0);
		}
	}
}
