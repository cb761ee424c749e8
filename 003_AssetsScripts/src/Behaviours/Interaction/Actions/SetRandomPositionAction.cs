/*
 * Moves an object to a uniformly random point inside a box centred on this transform's position
 * plus an offset, and draws that box when the object is selected. The box ignores this object's
 * rotation and scale.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Shows a bounding box and can give a random location from within it.")]
    public class SetRandomPositionAction : InteractionEvent
    {
        public Vector3 position = new Vector3();

        public Vector3 size = new Vector3(10, 10, 10);

        private Vector3 actualPos;

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            actualPos = new Vector3(transform.position.x + position.x, transform.position.y + position.y, transform.position.z + position.z);
            Gizmos.DrawWireCube(actualPos, size);
        }

        public void SetRandomPosition(GameObject obj)
        {
            SetRandomPosition(obj.transform);
        }

        public void SetRandomPosition(Transform obj)
        {
            InvokeEvent(() =>
            {
                actualPos = transform.position + position;
                // Each axis spans the centre plus or minus half the size. For example, a centre x
                // of 5 and a size of 10 give 0 to 10. A size of zero pins that axis to the centre.
                obj.position = new Vector3(
                    Random.Range(actualPos.x - size.x / 2, actualPos.x + size.x / 2),
                    Random.Range(actualPos.y - size.y / 2, actualPos.y + size.y / 2),
                    Random.Range(actualPos.z - size.z / 2, actualPos.z + size.z / 2)
                );
            });
        }
    }
}
