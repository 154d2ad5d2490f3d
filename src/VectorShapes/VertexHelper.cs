/*
 * Collects the vertices of a vector-shape mesh (position, colour, uv, and for the shader path a
 * data vector and the two neighbour positions) and the triangles of each submesh, then writes
 * them into a Mesh. Triangles go to currentSubmesh; there are always at least two submeshes, fill
 * (0) and stroke (1).
 */
using System.Collections.Generic;
using UnityEngine;

namespace VectorShapes
{
    public class VertexHelper
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<Vector2> uvs = new List<Vector2>();
        private readonly List<Vector4> data = new List<Vector4>();
        private readonly List<Vector3> previousPositions = new List<Vector3>();
        private readonly List<Vector3> nextPositions = new List<Vector3>();
        private readonly List<List<int>> triangles = new List<List<int>> { new List<int>(), new List<int>() };

        public int currentSubmesh;

        public int currentVertCount
        {
            get { return positions.Count; }
        }

        /// <summary>
        /// Drops all vertices and triangles; the lists keep their memory (the one caller never trims).
        /// </summary>
        public void Clear(bool trimExcess)
        {
            positions.Clear();
            colors.Clear();
            uvs.Clear();
            data.Clear();
            previousPositions.Clear();
            nextPositions.Clear();
            foreach (List<int> submesh in triangles)
            {
                submesh.Clear();
            }
            currentSubmesh = 0;
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv)
        {
            AddVert(position, color, uv, Vector4.zero, position, position);
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv, Vector4 vertexData, Vector3 previousPosition, Vector3 nextPosition)
        {
            positions.Add(position);
            colors.Add(color);
            uvs.Add(uv);
            data.Add(vertexData);
            previousPositions.Add(previousPosition);
            nextPositions.Add(nextPosition);
        }

        /// <summary>
        /// Two triangles over the last four vertices (0-1-2 and 2-3-0), counted back from the end
        /// past the given number of vertices.
        /// </summary>
        public void AddQuadTriangles(int fromEnd)
        {
            int first = positions.Count - 4 - fromEnd;
            AddIndices(first, first + 1, first + 2);
            AddIndices(first + 2, first + 3, first);
        }

        /// <summary>
        /// One triangle over the last three vertices.
        /// </summary>
        public void AddTriangle()
        {
            int first = positions.Count - 3;
            AddIndices(first, first + 1, first + 2);
        }

        private void AddIndices(int a, int b, int c)
        {
            while (triangles.Count <= currentSubmesh)
            {
                triangles.Add(new List<int>());
            }
            triangles[currentSubmesh].Add(a);
            triangles[currentSubmesh].Add(b);
            triangles[currentSubmesh].Add(c);
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.SetVertices(positions);
            mesh.SetColors(colors);
            mesh.SetUVs(0, uvs);
            mesh.SetUVs(1, data);
            mesh.SetUVs(2, previousPositions);
            mesh.SetUVs(3, nextPositions);
            mesh.subMeshCount = triangles.Count;
            for (int i = 0; i < triangles.Count; i++)
            {
                mesh.SetTriangles(triangles[i], i);
            }
        }
    }
}
