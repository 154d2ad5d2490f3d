/*
 * Draws editor gizmo wireframes from points given in a transform's local space: polylines, arcs,
 * arrows and axes. DrawWires does the actual line drawing. The matrix overload pre-transforms the
 * points and then calls it with mutable set, and DrawArc feeds it unit-circle points built by
 * DrawArcPoints. Billboard mode and DrawArrow read Camera.current, which must be non-null when
 * they run.
 */
using UnityEngine;

namespace Neighbor
{
	public class GizmoUtils : MonoBehaviour {
		public static bool screenCamera {
			get {
				// True when the current camera's culling mask includes the Screen layer.
				return Camera.current != null && (Camera.current.cullingMask & (1 << LayerNames.Screen)) > 0;
			}
		}
		
		public static void DrawWires(Transform t, Vector3[] points, bool billboard = false, bool close = false, bool mutable = false) {
			Vector3[] pts;
			// When mutable is set, transformed points overwrite the caller's array instead of
			// allocating a new one.
			if(mutable) {
				pts = points;
			} else {
				pts = new Vector3[points.Length];
			}

			if(billboard) {
				for(int i = 0; i < points.Length; i++) {
					Vector3 point = points[i];

					// Position in 'local' camera coordinates
					point = Camera.current.transform.TransformPoint(point);
					point += t.position - Camera.current.transform.position;

					pts[i] = point;
				}
			} else {
				for(int i = 0; i < points.Length; i++) {
					pts[i] = t.TransformPoint(points[i]);
				}
			}

			for(int i = 0; i < pts.Length - 1; i++) {
				Gizmos.DrawLine(pts[i], pts[i + 1]);
			}

			// The closing segment is drawn only with more than two points, since closing two
			// points would retrace the same segment.
			if(close && pts.Length > 2) {
				Gizmos.DrawLine(pts[pts.Length - 1], pts[0]);
			}
		}

		public static void DrawWires(Matrix4x4 m, Transform t, Vector3[] points, bool billboard = false, bool close = false, bool mutable = false) {
			
			Vector3[] tr;
			if(mutable) {
				tr = points;
			} else {
				tr = new Vector3[points.Length];
			}

			for(int i = 0; i < points.Length; i++) {
				tr[i] = m.MultiplyPoint3x4(points[i]);
			}

			// tr already holds matrix-space points, so mutable lets DrawWires overwrite it in
			// place.
			DrawWires(t, tr, billboard, close, true);
		}

		public static void DrawAxes(Transform t, float scale = 1) {
			// Draw axes
			Color c = Gizmos.color;
			Gizmos.color = Color.green;
			Gizmos.DrawRay(t.position, t.up * scale);
			Gizmos.color = Color.red;
			Gizmos.DrawRay(t.position, t.right * scale);
			Gizmos.color = Color.blue;
			Gizmos.DrawRay(t.position, t.forward * scale);

			// Restores the caller's gizmo colour.
			Gizmos.color = c;
		}

		protected static Vector3[] DrawArcPoints(float startAngle, float endAngle, float segmentLength = 10) {
			// Normalize angles first:
			float s;
			// Angles are in degrees and swapped so that start is no greater than end.
			if(endAngle < startAngle) {
				s = endAngle;
				endAngle = startAngle;
				startAngle = s;
			}
			
			float bias;
			// A negative start is shifted up by bias so the 360 clamp applies to the shifted
			// range; the bias is subtracted again when sampling.
			if(startAngle < 0) {
				bias = -startAngle;
				startAngle += bias;
				endAngle += bias;
			} else {
				bias = 0;
			}

			endAngle = Mathf.Min(endAngle, 360);
			
			float angle = Mathf.Abs(endAngle - startAngle);
			// segmentLength is degrees per point, truncated. For example, -90..90 gives a
			// 180-degree span and 18 points.
			int segments = (int)(angle / segmentLength);
			
			Vector3[] pts = new Vector3[segments];
			for(int i = 0; i < segments; i++) {
				// Dividing by segments - 1 makes the first and last points land exactly on the
				// start and end angles.
				float a = Mathf.Lerp(startAngle - bias, endAngle - bias, (float)i / (segments - 1)); 
				// Sin for x and cos for y puts 0 degrees at (0,1) and 90 degrees at (1,0), so
				// angles run clockwise from +y.
				pts[i] = new Vector3(Mathf.Sin(a * Mathf.Deg2Rad), Mathf.Cos(a * Mathf.Deg2Rad), 0);
			}

			return pts;
		}

		public static void DrawArc(Transform t, float startAngle, float endAngle, float segmentLength = 10, bool billboard = false) {
			Vector3[] pts = DrawArcPoints(startAngle, endAngle, segmentLength);
			GizmoUtils.DrawWires(t, pts, billboard, false, true);
		}

		public static void DrawArc(Matrix4x4 m, Transform t, float startAngle, float endAngle, float segmentLength = 10, bool billboard = false) {
			Vector3[] pts = DrawArcPoints(startAngle, endAngle, segmentLength);

			GizmoUtils.DrawWires(m, t, pts, billboard, false, true);
		}

		public static void DrawArrow(Transform t, float length = 1, float minDistance = 0) {
			Vector3[] pts = new Vector3[] {
				new Vector3(0, 0, minDistance),
				new Vector3(0, 0, length + minDistance),
			};
			GizmoUtils.DrawWires(t, pts);

			// The arrowhead lies in local y-z when t.up is mostly across the view direction (|dot|
			// < 0.5), and in x-z otherwise. With length 1, the barbs sit 0.2 sideways and 0.25
			// back from the tip at z = 1.
			float dot = Mathf.Abs(Vector3.Dot(t.up, Camera.current.transform.forward));
			if(dot < 0.5f) {
				pts = new Vector3[] {
					new Vector3(0, -(length * 0.2f), length + minDistance - length * 0.25f),
					new Vector3(0, 0, length + minDistance),
					new Vector3(0, (length * 0.2f), length + minDistance - length * 0.25f),
				};
			} else {
				pts = new Vector3[] {
					new Vector3(-(length * 0.2f), 0, length + minDistance - length * 0.25f),
					new Vector3(0, 0, length + minDistance),
					new Vector3((length * 0.2f), 0, length + minDistance - length * 0.25f),
				};
			}

			GizmoUtils.DrawWires(t, pts);
		}
	}
}
