// What the scene builders share: a new object placed in a hierarchy, as a scene file holds it.
using UnityEngine;

namespace Host
{
    static class Kit
    {
        public static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }
    }
}
