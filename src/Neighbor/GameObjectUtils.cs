/*
 * Copies writable properties and fields, chosen by binding flags, from one component onto another
 * of the same runtime type via reflection. It also pairs this with AddComponent to attach a copy
 * of an existing component to a GameObject.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Neighbor
{
	public static class GameObjectUtils {
		/// <summary>
		/// DeclaredOnly limits the copy to members declared on the runtime type itself, skipping
		/// inherited ones.
		/// </summary>
		private const BindingFlags defaultBindingFlags =
			BindingFlags.Public
			| BindingFlags.NonPublic
			| BindingFlags.Instance
			| BindingFlags.DeclaredOnly;
		
		public static T Clone<T> (this Component comp, T other, BindingFlags flags = defaultBindingFlags) where T : Component
		{
			Type type = comp.GetType();
			// Only exact runtime type matches are copied; otherwise null is returned and nothing
			// changes.
			if (type != other.GetType()) {
				return null;
			}

			PropertyInfo[] pinfos = type.GetProperties(flags);
			foreach (var pinfo in pinfos) {
				if (pinfo.CanWrite) {
					// Exceptions from individual property getters or setters are swallowed, so one
					// failing property does not stop the rest.
					try {
						pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
					} catch { }
				}
			}

			FieldInfo[] finfos = type.GetFields(flags);
			foreach (var finfo in finfos) {
				finfo.SetValue(comp, finfo.GetValue(other));
			}

			return comp as T;
		}

		public static T AddComponent<T> (this GameObject go, T toAdd, BindingFlags flags = defaultBindingFlags) where T : Component
		{
			return go.AddComponent<T>().Clone(toAdd, flags);
		}
	}
}
