/*
 * Debug drawing for the verlet joints and bodies: gizmo points and arrows in the editor, and lines
 * that stay for a while in the game view while a body's debug flag is set.
 */
using UnityEngine;

namespace VerletPhysics
{
    public static class VerletDebugExtension
    {
        public static void DrawPoint(Vector3 position, float scale)
        {
            DrawPoint(position, Gizmos.color, scale);
        }

        public static void DrawPoint(Vector3 position, Color color, float scale)
        {
            Gizmos.color = color;
            Gizmos.DrawLine(position + Vector3.up * scale, position - Vector3.up * scale);
            Gizmos.DrawLine(position + Vector3.right * scale, position - Vector3.right * scale);
        }

        public static void DrawArrow2D(Vector3 position, Vector3 direction, Color color, float headSize)
        {
            Gizmos.color = color;
            Gizmos.DrawRay(position, direction);
            Vector3 back = -direction.normalized * headSize;
            Gizmos.DrawRay(position + direction, Quaternion.Euler(0, 0, 30) * back);
            Gizmos.DrawRay(position + direction, Quaternion.Euler(0, 0, -30) * back);
        }

        public static void DebugPoint(Vector3 position, Color color, float scale, float duration)
        {
            Debug.DrawLine(position + Vector3.up * scale, position - Vector3.up * scale, color, duration, true);
            Debug.DrawLine(position + Vector3.right * scale, position - Vector3.right * scale, color, duration, true);
        }

        public static void DebugArrow(Vector3 position, Vector3 direction, Color color)
        {
            Debug.DrawRay(position, direction, color);
        }
    }
}
