/*
 * Contracts and enums for drawing vector shapes into UI meshes. Shape commands draw from a shared
 * ShapeDrawState into a VertexHelper. Stroke generators emit stroke geometry into a VertexHelper
 * from four VertexInfo points at a time.
 */
using UnityEngine.UI;

namespace VectorShapes
{
    internal interface IShapeCommand
    {
        void Draw(ShapeDrawState drawState, VertexHelper vertexHelper);
    }

    public interface IStrokeMeshGenerator
    {
        void DrawPoints(VertexHelper vertexHelper, VertexInfo p1, VertexInfo p2, VertexInfo p3, VertexInfo p4);
    }

    public enum ShapePointType
    {
        Corner,
        Bezier,
        BezierContinous,
        Smooth
    }

    public enum StrokeCapType
    {
        Cut,
        Fill
    }

    public enum StrokeLineType
    {
        ObjectSpace,
        ScreenSpace
    }
}
