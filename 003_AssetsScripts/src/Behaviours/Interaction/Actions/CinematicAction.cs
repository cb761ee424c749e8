/*
 * Runs a camera cutscene along this object's spline. Trigger disables the orbit camera and the
 * listed objects, then fires a screen transition. That transition's callback makes the camera
 * follow the spline and shows the black bars. When endingNode nodes remain, a second transition's
 * callback restores the orbit camera, hides the bars and re-enables the objects. Start must run
 * first to cache the spline, camera transform and CameraOrbit.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Utilities.Spline;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Puts the camera in black-bar mode and sets it on a spline path")]
    [RequireComponent(typeof(SplineController))]
    public class CinematicAction : InteractionEvent
    {
        [Tooltip("Will end this many nodes before the final node. Setting to >= 1 allows for a smooth transition")]
        public int endingNode = 1;


        public GameObject blackBars;
        public GameObject[] disable;

        SplineController spline;
        Transform camTransform;
        CameraOrbit orbiter;

        void Start()
        {
            spline = GetComponent<SplineController>();
            camTransform = Assets.Scripts.Behaviours.Application.GlobalRequirements.Instance.mainCamera.transform;
            orbiter = camTransform.GetComponent<CameraOrbit>();
        }

        public void Trigger()
        {
            InvokeEvent(() =>
            {
                // Orbit control is turned off so it does not also drive the camera transform while
                // the spline moves it.
                orbiter.enabled = false;
                EventManager.Trigger(new ScreenTransition(TransitionValue.TRANSITION, false, CinematiStarted, true));
                disable.ForEach(g => g.SetActive(false));
            });
        }

        void CinematiStarted()
        {
            spline.FollowSpline(camTransform, NodeReached);
            if(blackBars != null) blackBars.SetActive(true);
        }

        void NodeReached(int node)
        {
            // For example, with 8 nodes and endingNode 1, the ending fires on node 7. Because the
            // test is equality, it fires at one node only.
            if (node + endingNode == spline.NodeCount)
                EventManager.Trigger(new ScreenTransition(TransitionValue.TRANSITION, false, CinematicEnded, true));
        }

        void CinematicEnded()
        {
            orbiter.enabled = true;
            if (blackBars != null) blackBars.SetActive(false);
            disable.ForEach(g => g.SetActive(true));
        }
    }
}
