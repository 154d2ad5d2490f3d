using UnityEngine;

namespace Neighbor
{
	public static class TransformUtils
	{
		// "Root/Child/Grandchild", as GameObject.Find takes it.
		public static string GetPath(Transform t)
		{
			return t.parent == null ? t.name : GetPath(t.parent) + "/" + t.name;
		}

		// The first descendant, depth first, whose name holds the given one, in any case.
		public static Transform FuzzyFindRecursive(Transform root, string name)
		{
			foreach (Transform child in root)
			{
				if (child.name.ToLowerInvariant().Contains(name.ToLowerInvariant()))
				{
					return child;
				}
				Transform found = FuzzyFindRecursive(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
