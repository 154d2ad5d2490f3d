// Plain stand-in of the UnityScript runtime (UnityScript.Lang) and of the Boo runtime under it: only the
// members that the scripts converted from UnityScript call.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    // UnityScript's untyped growable list.
    public class Array : CollectionBase
    {
        public void Add(object value) { List.Add(value); }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }

        // Writes a changed loop variable back into the list; the elements here are objects, which need nothing.
        public static void Update(IEnumerator enumerator, object newValue) { }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType) { return Convert.ChangeType(value, toType); }
    }
}
