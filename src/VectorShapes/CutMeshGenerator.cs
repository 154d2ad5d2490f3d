/*
 * Builds a plain quad for each segment from p2 to p3, with no joint geometry, widened half the
 * stroke width to each side in the XY plane.
 */
using UnityEngine;

namespace VectorShapes
{
	public class CutMeshGenerator : IStrokeMeshGenerator
	{
		public void DrawPoints(VertexHelper vertexHelper, VertexInfo p1, VertexInfo p2, VertexInfo p3, VertexInfo p4)
		{
			var normal = Vector3.Cross((p3.position - p2.position).normalized, Vector3.forward);
			// UV x is the distance along the line; y is 0 on one side and 1 on the other.
			vertexHelper.AddVert(p2.position - normal * p2.strokeWidth * 0.5f, p2.color, new Vector2(p2.posOnLine, 0));
			vertexHelper.AddVert(p2.position + normal * p2.strokeWidth * 0.5f, p2.color, new Vector2(p2.posOnLine, 1));
			vertexHelper.AddVert(p3.position + normal * p3.strokeWidth * 0.5f, p3.color, new Vector2(p3.posOnLine, 1));
			vertexHelper.AddVert(p3.position - normal * p3.strokeWidth * 0.5f, p3.color, new Vector2(p3.posOnLine, 0));
			vertexHelper.AddQuadTriangles(0);
		}
	}
}
