/*
 * Builds stroke geometry on the processor with mitred joints. For each segment it works out the
 * joint at both ends, emits a quad between them and, where the far joint is too sharp for the
 * miter limit, adds a bevel triangle. GetCornerData places the outline points at a joint from the
 * bisector and the turning angle, and switches to cut geometry when the miter would exceed
 * miterLimit half-widths. Both joints are stored in reused fields that each call overwrites, and
 * miterLimit must be set before drawing.
 */
using UnityEngine;

namespace VectorShapes
{
	public class FillMeshGenerator : IStrokeMeshGenerator
	{
		/// <summary>
		/// Largest miter length in half-widths; with 2, a joint angle A below 60 degrees gives
		/// 1/sin(A/2) above 2 and is cut.
		/// </summary>
		public float miterLimit;
		/// <summary>
		/// Angles of at most one degree get an infinite miter length and so are cut.
		/// </summary>
		float minAngleThreshold = 1f;

		/// <summary>
		/// On a cut joint the outer side needs two points. thirdPoint is the outer point where the
		/// next segment starts, and the other outer point ends the incoming one.
		/// </summary>
		struct CornerData
		{
			public bool isCut;
			public bool isLeftTurn;
			public Vector3 leftPoint;
			public Vector3 rightPoint;
			public Vector3 thirdPoint;
		}
		/// <summary>
		/// Both are fully rewritten on every DrawPoints call; nothing carries over from one segment
		/// to the next.
		/// </summary>
		private CornerData corner1 = new CornerData();
		private CornerData corner2 = new CornerData();

		public void DrawPoints(VertexHelper vertexHelper, VertexInfo p1, VertexInfo p2, VertexInfo p3, VertexInfo p4)
		{
			//ignore line if two points lie on top of each other
			if((p2.position - p3.position).sqrMagnitude < Mathf.Epsilon)
			{
				return;
			}

			// A neighbour on top of its point gives no direction, so the segment is extended
			// straight, e.g. p2 = (0,0) and p3 = (1,0) make p1 (-1,0) and the joint flat.
			if(p1.position == p2.position) p1.position = p2.position + (p2.position - p3.position);
			if(p4.position == p3.position) p4.position = p3.position + (p3.position - p2.position);

			GetCornerData(ref corner1, p1, p2, p3);
			GetCornerData(ref corner2, p2, p3, p4);

			// On a cut start joint the quad begins at thirdPoint on the outer side, paired with
			// the other side's point; UV y stays 0 on the left edge and 1 on the right.
			if(corner1.isCut)
			{
				if(corner1.isLeftTurn)
				{
					vertexHelper.AddVert(corner1.leftPoint, p2.color, new Vector2(p2.posOnLine, 0));
					vertexHelper.AddVert(corner1.thirdPoint, p2.color, new Vector2(p2.posOnLine, 1));

					vertexHelper.AddVert(corner2.rightPoint, p3.color, new Vector2(p3.posOnLine, 1));
					vertexHelper.AddVert(corner2.leftPoint, p3.color, new Vector2(p3.posOnLine, 0));
				}
				else
				{
					vertexHelper.AddVert(corner1.thirdPoint, p2.color, new Vector2(p2.posOnLine, 0));
					vertexHelper.AddVert(corner1.rightPoint, p2.color, new Vector2(p2.posOnLine, 1));

					vertexHelper.AddVert(corner2.rightPoint, p3.color, new Vector2(p3.posOnLine, 1));
					vertexHelper.AddVert(corner2.leftPoint, p3.color, new Vector2(p3.posOnLine, 0));
				}
			}
			else
			{
				vertexHelper.AddVert(corner1.leftPoint, p2.color, new Vector2(p2.posOnLine, 0));
				vertexHelper.AddVert(corner1.rightPoint, p2.color, new Vector2(p2.posOnLine, 1));

				vertexHelper.AddVert(corner2.rightPoint, p3.color, new Vector2(p3.posOnLine, 1));
				vertexHelper.AddVert(corner2.leftPoint, p3.color, new Vector2(p3.posOnLine, 0));
			}
			vertexHelper.AddQuadTriangles(0);

			// When the far joint is cut, a triangle between the incoming outer point, the opposite
			// point and thirdPoint closes the bevel gap.
			if(corner2.isCut)
			{
				vertexHelper.AddVert(corner2.rightPoint, p3.color, new Vector2(p3.posOnLine, 1));
				vertexHelper.AddVert(corner2.leftPoint, p3.color, new Vector2(p3.posOnLine, 0));
				vertexHelper.AddVert(corner2.thirdPoint, p3.color, corner2.isLeftTurn ?
																	new Vector2(p3.posOnLine, 1) :
																	new Vector2(p3.posOnLine, 0));

				vertexHelper.AddTriangle();
			}
		}

		/// <summary>
		/// N is the unit bisector of the two edges, and A is the counterclockwise angle from the
		/// edge toward p1 to the edge toward p3. 1/sin(A/2) is the miter length in half-widths,
		/// e.g. 1 for a straight joint (A = 180) and about 1.41 for a right angle.
		/// </summary>
		void GetCornerData(ref CornerData corner, VertexInfo p1, VertexInfo p2, VertexInfo p3)
		{
			//corner point
			Vector3 N = GetNormal(p1.position, p2.position, p3.position);
			float A = GetAngle(p1.position, p2.position, p3.position);
			float normalLength = float.PositiveInfinity;
			if(Mathf.Abs(A) > minAngleThreshold)
			{
				normalLength = 1 / Mathf.Sin(A / 2 * Mathf.Deg2Rad);
			}

			// isLeftTurn is set when A exceeds 180 and decides which side gets the single inner
			// point.
			corner.isLeftTurn = A > 180;
			corner.isCut = normalLength > miterLimit;

			if(corner.isCut)
			{
				//outer corner points

				var rightPerpLine = Vector3.Cross(N, Vector3.forward);

				//angle between (BA) and (BC)
				var B1 = Vector3.Cross((p2.position - p1.position).normalized, Vector3.forward);
				var phi = corner.isLeftTurn ? GetAngle(B1, Vector3.zero, N) : GetAngle(N, Vector3.zero, B1);
				//second angle from https://math.stackexchange.com/a/2580334
				var validateMiterLimit1 = (1 - miterLimit * Mathf.Cos(phi * Mathf.Deg2Rad)) / Mathf.Sin(phi * Mathf.Deg2Rad);
				// Both outer points lie miterLimit half-widths along the bisector, at longPerpLine
				// plus or minus this sideways offset along the clip line.
				rightPerpLine *= -validateMiterLimit1;

				var validateMiterLimit2 = miterLimit;
				var longPerpLine = validateMiterLimit2 * N;

				var tau = 90 - phi;
				float cutLength = float.PositiveInfinity;
				if(Mathf.Abs(tau) > minAngleThreshold)
				{
					cutLength = 1 / Mathf.Sin(Mathf.Abs(tau) * Mathf.Deg2Rad);
				}

				// The inner point lies on the bisector at 1/sin(|90 - phi|) half-widths, e.g. phi
				// = 60 gives tau = 30 and 2 half-widths.
				var cutPoint = -N * cutLength * p2.strokeWidth * 0.5f;

				var dist1 = Mathf.Sqrt((p3.position - p2.position).sqrMagnitude + p2.strokeWidth * p2.strokeWidth);
				var dist2 = Mathf.Sqrt((p1.position - p2.position).sqrMagnitude + p2.strokeWidth * p2.strokeWidth);

				// If the squared reach exceeds either dist value, the inner point snaps to the
				// neighbour with the smaller dist.
				if(cutLength * cutLength > dist1 || cutLength * cutLength > dist2)
				{
					if(dist2 < dist1)
					{
						cutPoint = p1.position - p2.position;
					}
					else
					{
						cutPoint = p3.position - p2.position;
					}
				}

				if(corner.isLeftTurn)
				{
					corner.leftPoint = p2.position + cutPoint;
					corner.rightPoint = p2.position + (longPerpLine - rightPerpLine) * p2.strokeWidth * 0.5f;
					corner.thirdPoint = p2.position + (longPerpLine + rightPerpLine) * p2.strokeWidth * 0.5f;
				}
				else
				{
					corner.leftPoint = p2.position - (longPerpLine + rightPerpLine) * p2.strokeWidth * 0.5f;
					corner.rightPoint = p2.position - cutPoint;
					corner.thirdPoint = p2.position - (longPerpLine - rightPerpLine) * p2.strokeWidth * 0.5f;
				}
			}
			else
			{
				// Uncut joints use the full miter: both sides are offset along the bisector by
				// normalLength half-widths.
				corner.leftPoint = p2.position - N * normalLength * p2.strokeWidth * 0.5f;
				corner.rightPoint = p2.position + N * normalLength * p2.strokeWidth * 0.5f;
			}
		}

		/// <summary>
		/// Counterclockwise angle in degrees from the edge toward prevPoint to the edge toward
		/// nextPoint, in the range 0 to 360; only x and y are used.
		/// </summary>
		static float GetAngle(Vector3 prevPoint, Vector3 thisPoint, Vector3 nextPoint)
		{
			var a1 = prevPoint - thisPoint;
			var a2 = nextPoint - thisPoint;

			var angle = (Mathf.Atan2(a2.y, a2.x) - Mathf.Atan2(a1.y, a1.x)) * Mathf.Rad2Deg;
			if(angle < 0)
				angle += 360;

			return angle;
		}

		/// <summary>
		/// Returns the direction halfway between the two edge directions, going counterclockwise
		/// from the edge toward prevPoint; e.g. edges toward (-1,0) and (1,0) give 180 and 360, so
		/// the normal is (0,-1).
		/// </summary>
		static Vector3 GetNormal(Vector3 prevPoint, Vector3 thisPoint, Vector3 nextPoint)
		{
			var a1 = prevPoint - thisPoint;
			var a2 = nextPoint - thisPoint;

			var angle2 = Mathf.Atan2(a2.y, a2.x) * Mathf.Rad2Deg;
			var angle1 = Mathf.Atan2(a1.y, a1.x) * Mathf.Rad2Deg;
			if(angle2 < angle1)
				angle2 += 360;

			var normalAngle = Mathf.Lerp(angle1, angle2, 0.5f);
			return new Vector3(Mathf.Cos(normalAngle * Mathf.Deg2Rad), Mathf.Sin(normalAngle * Mathf.Deg2Rad), 0);
		}
	}
}
