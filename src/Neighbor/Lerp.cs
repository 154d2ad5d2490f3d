/*
 * Interpolates between a and b along linear or cosine-based curves. v is first rebased by bias,
 * divided by scale and clamped, so v = bias gives a and v = bias + scale gives b.
 */
using UnityEngine;

namespace Neighbor
{
	public class Lerp {
		public static float Linear(float a, float b, float v, float bias = 0, float scale = 1) {
			v = Mathf.Clamp01((v - bias) / scale);
			v = a * (1 - v) + b * v;
			return v;
		}
		
		public static float EaseIn(float a, float b, float v, float bias = 0, float scale = 1) {
			v = Mathf.Clamp01((v - bias) / scale);
			// Equals sin(v·π/2): steep near 0 and flat near 1.
			v = Mathf.Cos(v * Mathf.PI / 2 - Mathf.PI / 2);
			v = a * (1 - v) + b * v;
			return v;
		}
		
		public static float EaseOut(float a, float b, float v, float bias = 0, float scale = 1) {
			v = Mathf.Clamp01((v - bias) / scale);
			// Flat near 0 and steep near 1.
			v = 1 - Mathf.Cos(v * Mathf.PI / 2);
			v = a * (1 - v) + b * v;
			return v;
		}
		
		public static float EaseInOut(float a, float b, float v, float bias = 0, float scale = 1) {
			v = Mathf.Clamp01((v - bias) / scale);
			// A half-cosine S-curve that is flat at both ends and gives 0.5 at v = 0.5.
			v = 0.5f - Mathf.Cos(v * Mathf.PI) / 2;
			v = a * (1 - v) + b * v;
			return v;
		}
	}
}
