using System.Collections.Generic;
using UnityEngine;

namespace HexCore
{
    /// <summary>
    /// 网格构建：收集顶点、三角形和每个顶点的地形类型，Apply 时写入 Mesh
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class HexMesh : MonoBehaviour
    {
        Mesh hexMesh;
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector3> terrainTypes = new List<Vector3>();

        void Awake()
        {
            GetComponent<MeshFilter>().mesh = hexMesh = new Mesh();
        }

        /// <summary>
        /// Empties the mesh and the collected data before a rebuild.
        /// </summary>
        public void Clear()
        {
            hexMesh.Clear();
            vertices.Clear();
            triangles.Clear();
            terrainTypes.Clear();
        }

        public void Apply()
        {
            hexMesh.SetVertices(vertices);
            // Only the terrain mesh adds terrain types; the edge mesh has none.
            if (terrainTypes.Count > 0)
            {
                hexMesh.SetUVs(2, terrainTypes);
            }
            hexMesh.SetTriangles(triangles, 0);
            hexMesh.RecalculateNormals();
        }

        public void AddTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            int vertexIndex = vertices.Count;
            vertices.Add(v1);
            vertices.Add(v2);
            vertices.Add(v3);
            triangles.Add(vertexIndex);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 2);
        }

        /// <summary>
        /// Two triangles; v1, v2 form one side of the quad and v3, v4 the side opposite.
        /// </summary>
        public void AddQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
        {
            int vertexIndex = vertices.Count;
            vertices.Add(v1);
            vertices.Add(v2);
            vertices.Add(v3);
            vertices.Add(v4);
            triangles.Add(vertexIndex);
            triangles.Add(vertexIndex + 2);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 2);
            triangles.Add(vertexIndex + 3);
        }

        /// <summary>
        /// One call per triangle, in the order the triangles were added; the types go to each of
        /// its three vertices.
        /// </summary>
        public void AddTriangleTerrainTypes(Vector3 types)
        {
            terrainTypes.Add(types);
            terrainTypes.Add(types);
            terrainTypes.Add(types);
        }
    }
}
