/*
 * Swaps in a mesh chosen uniformly from meshes. Because integer Random.Range excludes its upper
 * bound, every index is valid.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [RequireComponent(typeof(MeshFilter))]
    public class SetRandomMesh : InteractionEvent
    {
        public Mesh[] meshes;

        public void Trigger()
        {
            InvokeEvent(() =>
            {
                Mesh mesh = meshes[Random.Range(0, meshes.Length)];
                GetComponent<MeshFilter>().mesh = mesh;
            });
        }
    }
}
