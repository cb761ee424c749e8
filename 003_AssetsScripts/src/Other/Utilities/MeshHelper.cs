/*
 * Refines a mesh locally. Over repeated passes, each triangle whose world-space box overlaps a
 * given box and whose world area exceeds a target is split into four. New vertices sit at edge
 * midpoints and are shared through a per-pass lookup. Normals and UVs are interpolated too when
 * the mesh has one per vertex. The result is written back to the filter's mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    public static class MeshHelper
    {
        /// <summary>
        /// Most times a triangle is split
        /// </summary>
        private const int MAX_PASSES = 6;

        /// <summary>
        /// Splits each triangle of the filter's mesh that touches the (world space) bounds into four,
        /// until every such triangle covers no more than areaTarget square metres
        /// </summary>
        public static void Subdivide4(MeshFilter filter, Bounds bounds, float areaTarget)
        {
            // MeshFilter.mesh gives this filter its own mesh instance, so other users of the mesh
            // asset are not changed.
            Mesh mesh = filter.mesh;
            Transform transform = filter.transform;

            List<Vector3> vertices = new List<Vector3>(mesh.vertices);
            Vector3[] oldNormals = mesh.normals;
            Vector2[] oldUvs = mesh.uv;
            // Normals and UVs are carried along only when there is exactly one per vertex, because
            // Midpoint indexes them by vertex index.
            List<Vector3> normals = oldNormals != null && oldNormals.Length == vertices.Count ? new List<Vector3>(oldNormals) : null;
            List<Vector2> uvs = oldUvs != null && oldUvs.Length == vertices.Count ? new List<Vector2>(oldUvs) : null;
            int[] triangles = mesh.triangles;

            // Each split quarters a triangle's area, so six passes can shrink a triangle by up to
            // 4^6 = 4096 times.
            for (int pass = 0; pass < MAX_PASSES; pass++)
            {
                List<int> newTriangles = new List<int>();
                // The lookup is rebuilt each pass. Within a pass, it gives two neighbouring split
                // triangles one shared midpoint rather than two copies.
                Dictionary<long, int> midpoints = new Dictionary<long, int>();
                bool split = false;

                for (int i = 0; i < triangles.Length; i += 3)
                {
                    int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                    Vector3 worldA = transform.TransformPoint(vertices[a]);
                    Vector3 worldB = transform.TransformPoint(vertices[b]);
                    Vector3 worldC = transform.TransformPoint(vertices[c]);

                    Bounds triangleBounds = new Bounds(worldA, Vector3.zero);
                    triangleBounds.Encapsulate(worldB);
                    triangleBounds.Encapsulate(worldC);
                    // Half the cross product's length is the triangle's area, measured in world
                    // space so the transform's scale counts. Example: perpendicular legs of 2 and
                    // 2 give 4 / 2 = 2.
                    float area = Vector3.Cross(worldB - worldA, worldC - worldA).magnitude / 2;

                    if (area <= areaTarget || !bounds.Intersects(triangleBounds))
                    {
                        newTriangles.AddRange(new[] { a, b, c });
                        continue;
                    }

                    int ab = Midpoint(a, b, midpoints, vertices, normals, uvs);
                    int bc = Midpoint(b, c, midpoints, vertices, normals, uvs);
                    int ca = Midpoint(c, a, midpoints, vertices, normals, uvs);
                    // Three corner triangles and a centre one, each with a quarter of the area and
                    // wound in the same order as the parent.
                    newTriangles.AddRange(new[] { a, ab, ca, ab, b, bc, ca, bc, c, ab, bc, ca });
                    split = true;
                }

                triangles = newTriangles.ToArray();
                // A pass that splits nothing means every remaining triangle is small enough or
                // outside the bounds, so further passes would change nothing.
                if (!split)
                {
                    break;
                }
            }

            // Vertices are set before triangles, so the new indices already point at existing
            // vertices when the triangles are assigned.
            mesh.vertices = vertices.ToArray();
            if (normals != null)
            {
                mesh.normals = normals.ToArray();
            }
            if (uvs != null)
            {
                mesh.uv = uvs.ToArray();
            }
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
        }

        /// <returns>The index of the vertex halfway along the edge, shared by both triangles of the edge</returns>
        private static int Midpoint(int a, int b, Dictionary<long, int> midpoints, List<Vector3> vertices, List<Vector3> normals, List<Vector2> uvs)
        {
            // The key is the same for (a, b) and (b, a). Example: edge 3–7 gives 3 * 2147483647 +
            // 7 = 6442450948.
            long key = (long) Mathf.Min(a, b) * int.MaxValue + Mathf.Max(a, b);
            int index;
            if (midpoints.TryGetValue(key, out index))
            {
                return index;
            }

            index = vertices.Count;
            vertices.Add((vertices[a] + vertices[b]) / 2);
            if (normals != null)
            {
                // Renormalized, because the average of two different unit normals is shorter than
                // one.
                normals.Add(((normals[a] + normals[b]) / 2).normalized);
            }
            if (uvs != null)
            {
                uvs.Add((uvs[a] + uvs[b]) / 2);
            }
            midpoints.Add(key, index);
            return index;
        }
    }
}
