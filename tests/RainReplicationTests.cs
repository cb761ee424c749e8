using System.Collections.Generic;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Interaction;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.RainMotors;
using Assets.Scripts.Other.RainNavigators;
using Assets.Scripts.RainActions;
using RAIN.Core;
using RAIN.Entities;
using RAIN.Representation;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests {
    public class RainReplicationTests {

        private static void World() {
            Engine.Reset();
            new GameObject("Events").AddComponent<EventManager>();
            var ground = new GameObject("Ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
            ground.transform.position = new Vector3(0, -0.5f, 0);
        }

        private static TriggerSettings Settings() {
            return new TriggerSettings { forcedEvent = new UnityEvent() };
        }

        // The hero stands 12 m ahead of the troll; its model carries the EntityRig the AI perceives.
        private static GameObject Hero(Vector3 at) {
            var hero = new GameObject("Hero");
            hero.transform.position = at;
            hero.layer = 8;
            hero.AddComponent<CapsuleCollider>();
            var model = new GameObject("Model");
            model.layer = 8;
            model.transform.parent = hero.transform;
            model.transform.localPosition = Vector3.zero;
            model.AddComponent<EntityRig>();
            return hero;
        }

        [Fact]
        public void AlertedTrollWalksToItsTargetUntilItCanHitItThenCallsItsAttackTrigger() {
            World();
            LayerMask.SetLayerName(8, "Player");
            GameObject model = Hero(new Vector3(0, 1, 12)).transform.GetChild(0).gameObject;

            var troll = new GameObject("Troll");
            troll.SetActive(false);
            troll.AddComponent<CharacterController>();
            troll.AddComponent<CharacterMover>();
            var eyes = new GameObject("Eyes");
            eyes.transform.parent = troll.transform;
            eyes.transform.localPosition = new Vector3(0, 1.5f, 0.8f);
            var alert = troll.AddComponent<AlertAiAction>();
            alert.eventSettings = Settings();
            var trigger = troll.AddComponent<RAINTrigger>();
            trigger.eventSettings = Settings();
            trigger.eventKey = "attack";
            trigger.unityActions = new EventUnityEvent();
            var attacked = new List<GameObject>();
            trigger.unityActions.AddListener(attacked.Add);
            AI ai = troll.AddComponent<AIRig>().AI;
            ai.Motor = new SteeringMotorMover { Speed = 3, RotationSpeed = 360 };
            ai.Navigator = new CachedNavigator { distanceToReCalculate = 1 };
            ai.WorkingMemory.SetItem("eyes", eyes);
            troll.SetActive(true);
            Engine.Step();

            // Nothing alerted it; an alert is read once a frame only
            var alerted = new AiAlerted { targetVariable = new Expression("target") };
            alerted.Start(ai);
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.FAILURE, alerted.Execute(ai));
            alert.Alert(model.transform.parent.gameObject);
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.FAILURE, alerted.Execute(ai));
            Engine.Step();
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.SUCCESS, alerted.Execute(ai));
            Assert.Same(model, ai.WorkingMemory.GetItem<GameObject>("target"));

            var canHit = new CanHitTarget {
                target = new Expression("target"), useRaycast = new Expression("true"), raycastFrom = new Expression("eyes"),
                raycastLayerCullName = new Expression("\"Player\""), useRange = new Expression("true"), range = new Expression("3"),
                outputVariable = new Expression("\"canHit\"")
            };
            canHit.Start(ai);
            canHit.Execute(ai);
            Assert.False(ai.WorkingMemory.GetItem<bool>("canHit"));

            // The tree's move node: walk to the target until it can be hit
            ai.Motor.MoveTarget.ObjectTarget = model;
            for (int i = 0; i < 600 && !ai.WorkingMemory.GetItem<bool>("canHit"); i++) {
                Engine.Step();
                canHit.Execute(ai);
            }
            Assert.True(ai.WorkingMemory.GetItem<bool>("canHit"));
            Assert.InRange(troll.transform.position.z, 8f, 11f);
            Assert.InRange(troll.transform.position.x, -0.5f, 0.5f);

            new CallUnityEvents { eventKey = new Expression("\"attack\""), optionalObject = new Expression("target") }.Run(ai);
            Assert.Equal(new[] { model }, attacked);

            // A wall between them blocks the line of sight
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f);
            wall.transform.position = (eyes.transform.position + model.transform.position) / 2;
            canHit.Execute(ai);
            Assert.False(ai.WorkingMemory.GetItem<bool>("canHit"));
        }

        [Fact]
        public void HopMotorTurnsToItsTargetAndHopsOntoIt() {
            World();
            var prey = new GameObject("Prey");
            prey.transform.position = new Vector3(5, 0.5f, 8);

            var frog = new GameObject("Frog");
            frog.SetActive(false);
            frog.layer = 9;
            frog.transform.position = new Vector3(0, 0.5f, 0);
            frog.AddComponent<SphereCollider>().radius = 0.5f;
            frog.AddComponent<Rigidbody>();
            var midair = frog.AddComponent<RayMidairTester>();
            midair.characterRadius = 0.3f;
            midair.raycastDistance = 0.3f;
            midair.layerMask = 1;
            AI ai = frog.AddComponent<AIRig>().AI;
            ai.Motor = new HopMotor { turnSpeed = 180, facingAngleToJump = 5, targetName = "prey", landingCooldown = 0.2f, useTargetPrediction = false };
            ai.WorkingMemory.SetItem("prey", prey);
            ai.Motor.MoveTarget.ObjectTarget = prey;
            frog.SetActive(true);

            // It turns on the spot, then one hop lands it on the prey
            float top = 0;
            for (int i = 0; i < 180 && (top < 1.5f || frog.transform.position.y > 0.55f); i++) {
                Engine.Step();
                top = Mathf.Max(top, frog.transform.position.y);
            }
            Assert.True(top > 1.5f);
            Assert.Equal(32f, frog.transform.eulerAngles.y, 0);
            Assert.InRange(Vector3.Distance(frog.transform.position, prey.transform.position), 0, 1f);
        }
    }

    internal static class RainActionRun {
        // As the behaviour tree does: start the action, then execute it.
        public static RAIN.Action.RAINAction.ActionResult Run(this RAIN.Action.RAINAction action, AI ai) {
            action.Start(ai);
            return action.Execute(ai);
        }
    }
}
