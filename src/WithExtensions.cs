using UnityEngine;

// A copy with the named parts replaced: position.With(z: 1), color.With(a: 0).
public static class WithExtensions {

	public static Vector3 With(this Vector3 v, float? x = null, float? y = null, float? z = null){
		return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
	}

	public static Color With(this Color c, float? r = null, float? g = null, float? b = null, float? a = null){
		return new Color(r ?? c.r, g ?? c.g, b ?? c.b, a ?? c.a);
	}
}
