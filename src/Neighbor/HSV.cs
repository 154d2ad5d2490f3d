/*
 * Plain holder for hue, saturation, value and alpha, with no conversion or range checking.
 */
using UnityEngine;

namespace Neighbor
{
	public class HSV
	{
		public float h;
		public float s;
		public float v;
		public float a;
	
		public HSV (float h, float s, float v, float a)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = a;
		}
	}
}
