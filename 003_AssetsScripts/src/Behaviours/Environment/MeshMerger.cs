/*
 * At Start, copies the geometry of many MeshFilters into one mesh, draws it with a
 * SkinnedMeshRenderer added to this object, and disables the renderers of the merged sources. Each
 * source becomes a bone with an identity bind pose, and all of its vertices are fully weighted to
 * that bone, so each part is still drawn through its own transform and follows it if it moves.
 * Sizes are summed over all filters first. Vertices, normals, UVs and offset triangle indices are
 * then appended in filter order.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [MonoDoc("Combines meshes for performance. Will automatically grab child objects, but you can explicitly add some to the array.")]
    public class MeshMerger : MonoBehaviour
    {
        
        [Tooltip("If you add some meshes here, child objects will not be used")]
        public MeshFilter[] meshFilters;
        public Material material;

        public bool castShadows;
        public bool receiveShadows;

        private void Start()
        {
            // An empty array means gathering every MeshFilter on this object and its children.
            if (meshFilters.Length == 0)
            {
                // grab all child objects
                var arr = GetComponentsInChildren(typeof(MeshFilter));
    
                meshFilters = new MeshFilter[arr.Length];
                var i = 0;
                foreach (MeshFilter component in arr)
                {
                    meshFilters[i++] = component;
                }
            }
    
            // Totals are taken over every filter in the array, before the scale check below.
            int totalVertexCount = 0;
            int totalNormalCount = 0;
            int totalTriangleCount = 0;
            int totalUVCount = 0;
            foreach (MeshFilter filter in meshFilters)
            {
                totalVertexCount += filter.mesh.vertices.Length;
                totalNormalCount += filter.mesh.normals.Length;
                totalTriangleCount += filter.mesh.triangles.Length;
                totalUVCount += filter.mesh.uv.Length;

                // When no material is set, the material of the first filter's renderer is used.
                if (material == null)
                    material = filter.gameObject.renderer.material;
            }

            Vector3[] vertices = new Vector3[totalVertexCount];
            Vector3[] normals = new Vector3[totalNormalCount];
            Transform[] bones = new Transform[meshFilters.Length];
            Matrix4x4[] bindposes = new Matrix4x4[meshFilters.Length];
            BoneWeight[] boneWeights = new BoneWeight[totalVertexCount];
            int[] triangles = new int[totalTriangleCount];
            Vector2[] uv = new Vector2[totalUVCount];
    
            int gVertexIndex = 0;
            int gNormalIndex = 0;
            int indexTrianglesIndex = 0;
            int gUVIndex = 0;
            int boneIndex = 0;

            foreach (MeshFilter meshFilter in meshFilters)
            {
                Vector3 scale = meshFilter.transform.localScale;
                if (scale.x <= 0 || scale.y <= 0 || scale.z <= 0)      // Cannot scale to infinity
                {
                    Debug.LogWarning("Scale on " + meshFilter.name + " is negative. It will not be merged into the mesh", 
                                     meshFilter.gameObject);
                    continue;
                }
                
                // Triangle indices are per mesh, so each one is shifted by the count of vertices
                // already written, and this loop must run before this mesh's vertices advance
                // gVertexIndex. Example: after a 4-vertex mesh, index 0 of the next mesh becomes
                // 4.
                foreach (int triangle in meshFilter.mesh.triangles)
                     triangles[indexTrianglesIndex++] = triangle + gVertexIndex;
    
                // bind bones stuff
                bones[boneIndex] = meshFilter.transform;
                bindposes[boneIndex] = Matrix4x4.identity;

                foreach (Vector3 vertex in meshFilter.mesh.vertices)
                {
                    boneWeights[gVertexIndex].weight0 = 1;
                    // boneIndex counts only merged filters and is the slot this filter's transform
                    // took in bones.
                    boneWeights[gVertexIndex].boneIndex0 = boneIndex;
                    vertices[gVertexIndex++] = vertex;
                }
    
                foreach (Vector3 normal in meshFilter.mesh.normals)
                    normals[gNormalIndex++] = normal;

                foreach(Vector2 mUV in meshFilter.mesh.uv)
                    uv[gUVIndex++] = mUV;

                boneIndex++;

                // Hide original object
                MeshRenderer meshRenderer = meshFilter.gameObject.GetComponent<MeshRenderer>();
                if (meshRenderer)
                    meshRenderer.enabled = false;
            }
    
            Mesh mesh = new Mesh();
            mesh.name = name;
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.boneWeights = boneWeights;
            mesh.uv = uv;
            // Vertices are assigned before triangles because Unity checks triangle indices against
            // the current vertex count.
            mesh.triangles = triangles;
            mesh.bindposes = bindposes;

            SkinnedMeshRenderer renderer = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
            renderer.castShadows = castShadows;
            renderer.receiveShadows = receiveShadows;
            renderer.sharedMesh = mesh;
            renderer.bones = bones;
            this.renderer.material = material;
        }
    }
}
