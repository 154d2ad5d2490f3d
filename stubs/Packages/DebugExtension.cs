// Plain stand-in of the debug-drawing helper package: gizmo drawing for the editor's scene view, so
// nothing happens in a player.
using UnityEngine;

public static class DebugExtension
{
    public static void DrawPoint(Vector3 position, Color color, float scale = 1.0f) { }
    public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius = 1.0f) { }
    public static void DrawRect(Rect rect, Color color) { }
}
