// What the scene builders share: a new object placed in a hierarchy, as a scene file holds it, and a flat
// mesh drawn with its own material.
using StandIn;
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

        // A flat mesh with its own material.
        public static GameObject Surface(string name, Transform parent, Vector3 localPosition, string material)
        {
            GameObject go = Child(name, parent, localPosition);
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = name, vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(0.5f, 0.5f), new Vector3(-0.5f, 0.5f) } };
            go.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material(material);
            return go;
        }
    }
}
