/*
 * Builds a 2D homogeneous transform that scales, then rotates counter-clockwise by degrees, then
 * translates: column 0 is the scaled rotated x axis, column 1 the y axis, column 2 the
 * translation.
 */
using UnityEngine;

public static class Matrix3x3Helpers
{
    public static Matrix3x3 CreateTRS(Vector2 translation, float rotation, Vector2 scale)
    {
        float cos = Mathf.Cos(rotation * Mathf.Deg2Rad);
        float sin = Mathf.Sin(rotation * Mathf.Deg2Rad);
        return new Matrix3x3 {
            m00 = scale.x * cos,
                m01 = scale.y * -sin,
                    m02 = translation.x,
            m10 = scale.x * sin,
                m11 = scale.y * cos,
                    m12 = translation.y,
            m20 = 0f, m21 = 0f, m22 = 1f
        };
    }
}
