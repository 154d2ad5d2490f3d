/*
 * Returns a copy of a colour with its alpha replaced by the given value.
 */
using UnityEngine;

namespace Neighbor
{
	public static class ColorUtils
	{
		public static Color Alpha(Color c, float a)
		{
			return new Color(c.r, c.g, c.b, a);
		}
	}
}
