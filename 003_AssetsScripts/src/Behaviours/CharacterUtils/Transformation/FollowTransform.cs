/*
 * Moves this object toward target's position and rotation each frame, or snaps to them while
 * infinite follow is on.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[MonoDoc("Make this GameObject lerp to another's position and rotation")]
	public class FollowTransform : MonoBehaviour
	{
		public Transform target;

		public float positionSpeed;
		public float rotationSpeed;

        public bool position = true;
        public bool rotation = true;

		private bool infiniteFollow;

		void Update()
		{
			if (position)
			{
				// Example: positionSpeed 10 at deltaTime 0.02 gives t = 0.2, closing 20% of the
				// gap per frame. Lerp clamps infinity to 1, which is an exact snap.
				float speed = infiniteFollow ? float.PositiveInfinity : this.positionSpeed * Time.deltaTime;

				transform.position = Vector3.Lerp(transform.position, target.position, speed);
			}

			if (rotation)
			{
				float speed = infiniteFollow ? float.PositiveInfinity : this.rotationSpeed * Time.deltaTime;

			    transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, speed);				
			}
		}

		public void StartInfiniteFollow()
		{
			infiniteFollow = true;
		}

		public void EndInfiniteFollow()
		{
			infiniteFollow = false;
		}
	}
}
