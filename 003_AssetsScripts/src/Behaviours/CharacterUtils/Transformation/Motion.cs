/*
 * Plays rotation, height and distance motion curves over time. BeginMotion waits startDelay, then
 * resets the clock and calls BeginExecute on each curve. Update then feeds the scaled elapsed time
 * to Execute until it passes maxTime or EndMotionEarly stops it. Start must run first, since it
 * builds the list and calls each Constructor with this GameObject.
 */
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.CharacterUtils.MotionTypes;
using Assets.Scripts.Serializable.Utilities;
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Utilities.HorseTag;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Serializable.CharacterUtils;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[MonoDoc("Affects the transform over time when called by another script")]
	[RequireComponent(typeof(Utilities.CharacterMover))]
	public class Motion : MonoBehaviour
	{
		public string labelForRefrenceOnly = "This will not affect the game";

		public float timeMultiplier = 1.0f;
		public float startDelay = 0f;
		[Tooltip("The motion will be ended after this much time has passed since its start")]
		public float maxTime;

		public DistanceMotion distance;
		public HeightMotion height;
	    public RotationMotion rotation;

		private List<MotionType> motions; 

		private float curvePositions;
		private bool animating;

		private Vector3 initialMoveDirection;

		void Start()
		{
			motions = new List<MotionType>();

			motions.Add(rotation);
			motions.Add(height);
			motions.Add(distance);

			foreach (MotionType motionType in motions)
			{
				motionType.Constructor(gameObject);
			}
		}

		void Update()
		{
			if (animating)
			{
				// Example: maxTime 1 with timeMultiplier 2 stops after about 0.5 s of real time.
				// Each Execute gets the time before this frame's increment, so the first call sees
				// 0.
				if (curvePositions > maxTime)
				{
					animating = false;
					return;
				}

				ContinueMotion(curvePositions);
				curvePositions += Time.deltaTime * timeMultiplier;
			}
		}

		public void BeginMotion()
		{
			StartCoroutine(DelayStart());
		}

		IEnumerator DelayStart()
		{
            // Delays under 0.01 s start in the same frame instead of yielding for WaitForSeconds.
            if (startDelay < 0.01)
            {
                BeginMotionNow();
                yield break;
            }

			yield return new WaitForSeconds(startDelay);

			BeginMotionNow();
		}

		void BeginMotionNow()
		{
			animating = true;
			curvePositions = 0;
            
			foreach (MotionType motionType in motions)
			{
				motionType.BeginExecute();
			}
		}

		public void EndMotionEarly()
		{
			// Only stops Update from advancing; a DelayStart coroutine that is still waiting will
			// begin the motion afterwards.
			animating = false;
		}

		void ContinueMotion(float time)
		{
			foreach (MotionType motionType in motions)
			{
				motionType.Execute(time);
			}

    	}

        public bool IsAnimating()
        {
            return animating;
        }
	}
}
