/*
 * Tilts the object's pitch and roll to match the ground normal below while keeping its heading.
 * Update tilts while grounded or when no MidairTester exists, eases back upright while midair and
 * swimming, and otherwise holds the current tilt. The tracked normal is smoothed between frames,
 * and GroundHit lets unchanged ground skip the work once the smoothing has settled.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Utilities;
using UnityEngine;
using System;
using System.Linq;

using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[MonoDoc("Tilts a transform to match the incline of the polygon below.")]
	public class TiltToGround : MonoBehaviour
	{
		[Tooltip("How far above the transform the raycast down")]
		public float yOffset;

		[Tooltip("Tilt will be cancelled if the ground normal is this far from up")]
		public float maxAngleFromUp;

		[Tooltip("Tilt will only occur over objects with this tag")]
		public string walkableTag;
		public float rotationLerp = 5f;

		/// <summary>
		/// Smoothed ground normal. The raycast goes along its opposite, so the probe follows the
		/// current tilt.
		/// </summary>
		private Vector3 curNormal = Vector3.up;
		private GroundHit previousHit = null;
		/// <summary>
		/// Angle left between curNormal and the last hit normal; below 2 degrees the normal counts
		/// as settled.
		/// </summary>
		private float lerpDiff = 0;

		private MidairTester midair;
		private WaterTester water;

		void Start()
		{
			midair = GetComponent<MidairTester>();
			water = GetComponent<WaterTester>();

			// With rotationLerp 5, a delta of 10 gives t = 50, which Lerp clamps to 1, so the
			// first tilt snaps to the ground at once.
			Tilt(10, true);
		}

		void Update()
		{
			if (midair == null)
			{
				Tilt(Time.deltaTime, false);
				return;
			}

			if (!midair.IsMidair)
			{
				Tilt(Time.deltaTime, false);
			}
			else if (water != null && water.IsSwimming)
			{
				LerpResetTilt();
			}
		}

		void Tilt(float deltaTime, bool forceChange)
		{
			Vector3 startPosition = transform.position;
			startPosition.y += yOffset;
			RaycastHit hit;

			if (Physics.Raycast(startPosition, -curNormal, out hit))
			{
				if (!hit.collider.tag.Equals(walkableTag)) // Avoid constant tilting
				{
					return;
				}

				// Ground at or beyond maxAngleFromUp leaves the rotation as it is.
				if (Vector3.Angle(hit.normal, Vector3.up) >= maxAngleFromUp)
				{
					return;
				}

				float curDirection = transform.rotation.eulerAngles.y;
				GroundHit gHit = new GroundHit(hit, curDirection);

				// When not forced and settled, a hit matching the previous one in collider, yaw
				// and barycentric coordinate is only stored; the first unforced hit is also only
				// stored.
				if (!forceChange && lerpDiff < 2f)
				{
					if (previousHit == null || previousHit.NotChanged(gHit))
					{
						previousHit = gHit;
						return;
					}
				}

				previousHit = gHit;

				curNormal = Vector3.Lerp(curNormal, hit.normal, rotationLerp * deltaTime);
				lerpDiff = Vector3.Angle(curNormal, hit.normal);

				Quaternion newTilt = Quaternion.FromToRotation(Vector3.up, curNormal);
				// Only pitch and roll are taken from the tilt; the current yaw is kept so the
				// heading isn't altered.
				Quaternion newRotation = newTilt * Quaternion.Euler(0, curDirection, 0);

				Vector3 newAngles = newRotation.eulerAngles;
				Vector3 oldAngles = transform.rotation.eulerAngles;
				Vector3 tiltedEuler = new Vector3(newAngles.x, oldAngles.y, newAngles.z);

				transform.rotation = Quaternion.Euler(tiltedEuler);
			}
		}

		private void LerpResetTilt()
		{
			// This method doesn't use Quaternion.identity to keep the same rotation direction

			Quaternion upright = Quaternion.Euler(new Vector3(0, transform.localRotation.eulerAngles.y, 0));
			Quaternion tiltedEuler = Quaternion.Lerp(transform.localRotation, upright, rotationLerp * Time.deltaTime);

			transform.localRotation = tiltedEuler;
		}
	}

	class GroundHit
	{
		private float dir;
		private Transform t;
		private Vector3 baryCoord = Vector3.zero;

		public GroundHit(RaycastHit hit, float dir)
		{
			t = hit.collider.transform;
			baryCoord = hit.barycentricCoordinate;
			this.dir = dir;
		}

		public bool NotChanged(GroundHit old)
		{
			if (old.t != t)
			{
				return false;
			}

			// Yaw differences over 0.01 degrees count as a change.
			if (Math.Abs(old.dir - dir) > 0.01f)
			{
				return false;
			}

			if (Vector3.Angle(old.baryCoord, baryCoord) > 0.1f)
			{
				return false;
			}

			return true;
		}
	}
}
