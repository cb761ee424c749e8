/*
 * Plays out gameplay scenarios on the simulated engine: damage shown by a health bar, walking
 * under an input axis, camera orbit and shake, selecting and using an object on contact, and
 * moving a camera or platform along a spline path. Each test builds a small scene with Scene
 * helpers, sets Input axes or buttons, and advances time with Engine.Step or Engine.Run. Results
 * are read from transform positions, component flags and the GUI.Drawn record of what was drawn.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Behaviours.Player.Effects;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Behaviours.Utilities.Spline;
using Assets.Scripts.Other.ObjectUseage;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Xunit;

namespace Tests {
    public class GameplayTests {

        [Fact]
        public void DamageActionLowersHealthShownByHealthBar() {
            Scene.New();
            var target = new GameObject("Target");
            // With 10 given here, 3 damage leaves 7 of 10, which matches the 0.7 factor asserted
            // below.
            Scene.Entity(target, 10);
            target.AddComponent<HealthBar>();

            var action = new GameObject("Damager").AddComponent<DamageAction>();
            action.damage = 3;
            action.filter = new EntityFilter();
            action.eventSettings.maxTriggers = 1; // one hit spends one trigger
            UnityEngine.Engine.Step();
            // The full bar width is taken as the widest label drawn before the hit.
            float full = GUI.Drawn.Where(d => d.kind == "Label").Max(d => d.rect.width);

            action.Trigger(target);
            UnityEngine.Engine.Step();

            float bar = GUI.Drawn.Where(d => d.kind == "Label").Min(d => d.rect.width);
            // The narrowest label after the hit must equal 0.7 of full, to 3 decimal places. For
            // example, a full width of 100 gives 70.
            Assert.Equal(full * .7f, bar, 3);
        }

        [Fact]
        public void PlayerWalksUnderLocomotionInput() {
            Scene.New();
            Scene.MainCamera();
            // The floor is centred at y = -0.5 and is 1 unit high, so its top is at y = 0, below
            // the player's start height of 1.
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(100, 1, 100));

            var player = new GameObject("Player");
            player.transform.position = new Vector3(0, 1, 0);
            player.AddComponent<LocomotionUserInput>();
            UnityEngine.Engine.Step();

            Input.SetAxis("Keyboard Vertical", 1f);
            UnityEngine.Engine.Run(2f);

            // Holding the axis for 2 s must carry the player past z = 3, which is more than 1.5
            // units/s on average.
            Assert.True(player.transform.position.z > 3f, "moved forward: " + player.transform.position);
            Assert.InRange(player.transform.position.y, 0f, 1.2f);
            // The player stays between the floor top and 1.2 in height, with sideways drift under
            // 0.1.
            Assert.InRange(player.transform.position.x, -.1f, .1f);
        }

        [Fact]
        public void CameraOrbitTurnsWithMouseX() {
            Scene.New();
            var player = new GameObject("Player");
            // The camera starts 5 units behind the player at a height of 1.5.
            var cam = Scene.MainCamera(new Vector3(0, 1.5f, -5));
            var orbit = cam.AddComponent<CameraOrbit>();
            cam.AddComponent<CameraOrbitUserInput>();
            Scene.Global(cam, player);
            UnityEngine.Engine.Step();

            Input.SetAxis("Mouse X", 3f);
            UnityEngine.Engine.Run(.5f);

            // Holding Mouse X at 3 for 0.5 s must turn the look angle by about a quarter turn,
            // between 80 and 100 degrees.
            Assert.InRange(orbit.look.x, 80f, 100f);
            var flat = cam.transform.position - player.transform.position;
            flat.y = 0;
            Assert.True(flat.x < -4f, "orbited to the player's left: " + cam.transform.position);
            // The horizontal offset has its y zeroed, so a dot product near 1 means the camera
            // faces the player on a level line.
            Assert.InRange(Vector3.Dot(cam.transform.forward, -flat.normalized), .99f, 1.01f);

            // An explosion 5 m away shakes the camera (shake after the orbit); the orbit comes back to its rest
            Input.SetAxis("Mouse X", 0f);
            var shake = cam.AddComponent<CameraShake>();
            shake.minDistanceToShake = 10;
            // The falloff runs linearly from 1 at 0 m to 0 at 10 m, so the 5 m shake below falls
            // at the midpoint.
            shake.shakeFalloff = AnimationCurve.Linear(0, 1, 10, 0);
            shake.startFrequencies = new Vector3(30, 40, 50);
            shake.frequencyReduce = new Vector3(10, 10, 10);
            shake.shakeEndAmplitudeReduce = 5;
            UnityEngine.Engine.Step();
            Vector3 rest = cam.transform.position;
            // The explosion point is 5 units ahead of the camera, inside minDistanceToShake.
            shake.Shake(rest + cam.transform.forward * 5, 2);
            UnityEngine.Engine.Step();
            Assert.True(Vector3.Distance(rest, cam.transform.position) > .1f, "shaken");
            UnityEngine.Engine.Run(10f);
            // After 10 s the camera must be back within 0.01 of where it rested before the shake.
            Assert.True(Vector3.Distance(rest, cam.transform.position) < .01f, "back at rest: " + cam.transform.position);
        }

        [Fact]
        public void ObjectUserSelectsAndUsesObjectItWalksInto() {
            Scene.New();
            var player = new GameObject("Player");
            var mover = player.AddComponent<CharacterMover>();
            // With gravity at zero, only the queued moves shift the player.
            mover.gravityMultiplier = 0f;
            var user = player.AddComponent<ObjectUser>();
            user.characterObject = player;
            user.button = "Use";

            var lever = new GameObject("Lever");
            lever.transform.position = new Vector3(0, 0, 3);
            // A trigger collider registers the player's contact without blocking it.
            lever.AddComponent<BoxCollider>().isTrigger = true;
            var useable = lever.AddComponent<UseableObject>();
            useable.useageType = UseageTypeName.TAP;
            GameObject selectedBy = null, usedBy = null;
            useable.events.onSelect.AddListener(g => selectedBy = g);
            useable.events.onUse.AddListener(g => usedBy = g);

            // Each step moves 0.05 units, so the lever at z = 3 is reached after about 60 of the
            // 120 steps, and the loop stops once selection happens.
            for (int i = 0; i < 120 && selectedBy == null; i++) {
                mover.AddMove(Vector3.forward * .05f);
                UnityEngine.Engine.Step();
            }
            Assert.Same(player, selectedBy);
            // Selecting the lever does not use it, so onUse must stay silent until the button is
            // pressed.
            Assert.Null(usedBy);

            Input.SetButton("Use", true);
            UnityEngine.Engine.Step();
            // With TAP usage, pressing Use for one step is enough to fire onUse.
            Assert.Same(player, usedBy);
        }

        [Fact]
        public void CinematicMovesCameraAlongSplineToItsEnd() {
            Scene.New();
            var cam = Scene.MainCamera();
            var orbit = cam.AddComponent<CameraOrbit>();
            Scene.Global(cam, null);
            var transitioner = new GameObject("Transitioner").AddComponent<ScreenTransitioner>();
            transitioner.maps = new[] {
                new TransitionMap { transition = TransitionValue.NORMAL, value = 0, speed = 30 },
                new TransitionMap { transition = TransitionValue.TRANSITION, value = 1, speed = 30 }
            };

            var path = new GameObject("Path");
            // Each point becomes a child node of path, in order, and the last point is the end the
            // camera must reach.
            var ends = new[] { new Vector3(0, 2, 0), new Vector3(0, 2, 10), new Vector3(10, 2, 10), new Vector3(10, 5, 20) };
            foreach (var p in ends) {
                var node = new GameObject("Node");
                node.transform.parent = path.transform;
                node.transform.position = p;
            }
            var cinematic = path.AddComponent<CinematicAction>();
            // The SplineController is read from path right after CinematicAction is added, so
            // adding the action leaves one on the object.
            path.GetComponent<SplineController>().duration = 3f;
            UnityEngine.Engine.Step();

            cinematic.Trigger();
            // The orbit is switched off as soon as the cinematic starts.
            Assert.False(orbit.enabled);
            float furthest = 0;
            for (int i = 0; i < 360; i++) {
                UnityEngine.Engine.Step();
                furthest = Mathf.Max(furthest, cam.transform.position.z);
            }

            Assert.True(Vector3.Distance(cam.transform.position, ends[3]) < .01f, "at end: " + cam.transform.position);
            // The furthest z is tracked over all steps, and the end's z of 20 must not be overshot
            // by more than 0.5.
            Assert.True(furthest <= 20.5f);
            // The cinematic has finished at the last node, and the orbit is back on.
            Assert.True(orbit.enabled);

            // a SplineAction sends an object along the same kind of path
            Object.Destroy(cinematic);
            var platform = new GameObject("Platform").transform;
            var move = path.AddComponent<SplineAction>();
            UnityEngine.Engine.Step();
            move.Trigger_Targeted(platform);
            // 3.5 s runs past the 3 s duration set on the path's SplineController.
            UnityEngine.Engine.Run(3.5f);
            Assert.True(Vector3.Distance(platform.position, ends[3]) < .01f, "platform at end: " + platform.position);
        }
    }
}
