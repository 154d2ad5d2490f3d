using UnityEngine;

namespace Neighbor
{
	// The colours of screen buttons: at rest, under the pointer, and chosen.
	public static class ColorTheme
	{
		public static Color primary = Color.white;
		public static Color focus = new Color(1f, 0.85f, 0.4f);
		public static Color selected = new Color(0.6f, 0.9f, 1f);
	}

}
