/*
 * Swaps this renderer's shared materials just before each camera draws it. The camera named
 * "MainCamera" gets the originals cached in Awake, and "ReflectionCamera" gets the reflection set.
 * Any other camera sees whatever was assigned last.
 */
using UnityEngine;

public class CraterReflection : MonoBehaviour {
    public Material[] reflectionMaterials;

    protected Material[] originalMaterials;
    protected Renderer rend;

    public void Awake() {
        rend = GetComponent<Renderer>();
        originalMaterials = rend.sharedMaterials;
    }

    public void OnWillRenderObject() {
        if(Camera.current.name == "MainCamera") {
            rend.sharedMaterials = originalMaterials;
        }

        if(Camera.current.name == "ReflectionCamera") {
            rend.sharedMaterials = reflectionMaterials;
        }
    }
}
