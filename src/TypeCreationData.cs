/*
 * Settings for spawning one kind of object: a prefab, texture and material lists, a count, height
 * and scale ranges, tilt variation, clustering, and whether terrain height is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public struct TypeCreationData
{
    public string type;
    public GameObject prefab;
    public List<string> textureName;
    public List<Texture2D> texture;
    public List<Material> material;
    public int count;
    public float minHeight;
    public float maxHeight;
    public float minScale;
    public float maxScale;
    public float tiltVariation;
    public float clusterCount;
    public bool ignoreTerrainHeight;
}
