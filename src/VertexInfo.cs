/*
 * One point of a vector-shape stroke: position, Bézier tangents, point type, width, colour and a
 * position along the line.
 */
using UnityEngine;

public struct VertexInfo
{
    public Vector3 position;
    public Vector3 inTangent;
    public Vector3 outTangent;
    public VectorShapes.ShapePointType type;
    public float strokeWidth;
    public Color color;
    public float posOnLine;
}
