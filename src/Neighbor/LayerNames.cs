/*
 * Maps layer names to Unity layer indices, used for bitmasks such as 1 << LayerNames.Screen.
 * Indices 0–4 match Unity's built-in layers.
 */
using UnityEngine;


namespace Neighbor
{
	public static class LayerNames {
		static public int Default = 0;
		static public int TransparentFX = 1;
		static public int IgnoreRaycast = 2;
		static public int Water = 3;
		static public int UI = 4;
		static public int NonRenderable = 8;
		static public int ShadowCaster = 9;
		static public int NoProjections = 10;
		static public int Reflections = 11;
		static public int Thing = 12;
		static public int Ground = 13;
		static public int Screen = 15;
		static public int Inventory = 16;
		static public int Dirt = 17;
		static public int Character = 18;
	}
}
