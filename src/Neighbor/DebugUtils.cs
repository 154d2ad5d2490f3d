/*
 * Draws debug lines and rays as screen overlays by turning viewport or centred screen coordinates
 * into world points just inside the active camera's far clip plane and passing them to
 * Debug.DrawLine. The screen-coordinate variants correct for aspect ratio and remap [-1, 1] to [0,
 * 1], then delegate to the normalized variants. The camera used can be pinned through the static
 * camera field, which takes precedence over any automatic choice.
 */
using UnityEngine;

namespace Neighbor
{
	public class DebugUtils {
		static public Camera camera;

		static public Camera activeCamera {
			get {
				if(camera != null) {
					return camera;
				} else {
					// With no pinned camera, the rendering camera is preferred, and
					// NeighborCamera.main is used when Camera.current is null.
					return Camera.current != null? Camera.current : NeighborCamera.main;
				}
			}
		}

		static public bool FitWidth = true;
		static public bool FitHeight = false;
		
		static public Color emptyColor = new Color(0, 0, 0, 0);

		// Line in normalized viewport coordinates
		static public void DrawScreenLineNormalized(Vector3 a, Vector3 b, Color color = new Color()) {
			// The default parameter new Color() is all zeros and equals emptyColor, so an omitted
			// colour becomes white; passing transparent black explicitly also becomes white.
			if(color == emptyColor) {
				color = Color.white;
			}
			// Depth farClipPlane - 0.1 keeps both points just inside the far plane, so the line
			// stays within the view frustum.
			a = activeCamera.ViewportToWorldPoint(new Vector3(a.x, a.y, activeCamera.farClipPlane - 0.1f));
			b = activeCamera.ViewportToWorldPoint(new Vector3(b.x, b.y, activeCamera.farClipPlane - 0.1f));

			// Visible for only one frame:
			Debug.DrawLine(a, b, color, 0, false);
		}	

		// Line in screen coordinates, where x = [-1, 1], y = [-1, 1]
		static public void DrawScreenLine(Vector3 a, Vector3 b, Color color = new Color(), bool fitWidth = false) {
			// With fitWidth, x spans the full width and y is scaled down. With aspect 2, y = 1
			// becomes 0.5 and maps to viewport 0.75. Otherwise x is scaled, so y spans the full
			// height.
			if(fitWidth) {
				a.y /= activeCamera.aspect;
				b.y /= activeCamera.aspect;
			} else {
				a.x /= activeCamera.aspect;
				b.x /= activeCamera.aspect;
			}
			
			// Remaps [-1, 1] to viewport [0, 1]: -1 becomes 0, 0 becomes 0.5, and 1 becomes 1.
			a = a / 2f + Vector3.one / 2f;
			b = b / 2f + Vector3.one / 2f;

			DrawScreenLineNormalized(a, b, color);
		}

		// Ray in normalized viewport coordinates
		static public void DrawScreenRayNormalized(Vector3 o, Vector3 d, Color color = new Color()) {
			if(color == emptyColor) {
				color = Color.white;
			}

			Vector3 a = activeCamera.ViewportToWorldPoint(new Vector3(o.x, o.y, activeCamera.farClipPlane - 0.1f));
			// The end point is the origin offset by d, so d is a viewport-space displacement.
			Vector3 b = activeCamera.ViewportToWorldPoint(new Vector3(o.x + d.x, o.y + d.y, activeCamera.farClipPlane - 0.1f));

			// Visible for only one frame:
			Debug.DrawLine(a, b, color, 0, false);
		}	

		// Ray in screen coordinates, where x = [-1, 1], y = [-1, 1]
		static public void DrawScreenRay(Vector3 o, Vector3 d, Color color = new Color(), bool fitWidth = false) {
			if(fitWidth) {
				o.y /= activeCamera.aspect;
				d.y /= activeCamera.aspect;
			} else {
				o.x /= activeCamera.aspect;
				d.x /= activeCamera.aspect;
			}

			
			o = o / 2 + Vector3.one / 2;
			// The direction is only halved and not shifted, because it is a displacement, not a
			// position.
			d = d / 2;

			DrawScreenRayNormalized(o, d, color);
		}
	}
}
