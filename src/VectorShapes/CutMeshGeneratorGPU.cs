/*
 * Emits each segment as four vertices sitting exactly on p2 or p3, leaving the widening to the
 * stroke material. Each vertex carries its corner number 0–3 in x of the Vector4, the previous,
 * own and next widths in yzw, and its two neighbour positions, so each end can be offset on its
 * own.
 */
using UnityEngine;

namespace VectorShapes
{
	public class CutMeshGeneratorGPU : IStrokeMeshGenerator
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
		}
	}
}
