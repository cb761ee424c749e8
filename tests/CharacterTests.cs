/*
 * Scene-level checks of character behaviour: jumping and stamina, midair steering, galloping, the
 * action executor's queue and break points, slope sliding and water effects, ground tilting and
 * motion tracking, head look, footsteps and dust, and clothing and outfits. Each test starts with
 * Scene.New and builds game objects and components in code, often through small builders such as
 * JumpingPlayer, Actor, Walker and Pony. It then drives time with Engine.Step or Engine.Run and
 * fakes input with Input.SetButton and Input.SetAxis. Builders set component fields before the
 * first step, so the values are in place when the components first update. Assertions read
 * transforms, animator parameters, HUD scales, audio and particle state, and recorded events.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Clothing;
using Assets.Scripts.Behaviours.CharacterUtils.Clothing.Applicators;
using Assets.Scripts.Behaviours.CharacterUtils.Clothing.ArticleTypes;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Outfit;
using Assets.Scripts.Behaviours.Interaction;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Player.Effects;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Player.Movement;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther;
using Assets.Scripts.Other.Colors;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Effects;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Serializable.CharacterUtils.MotionTypes;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;
using Xunit;
using Motion = Assets.Scripts.Behaviours.CharacterUtils.Transformation.Motion;

namespace Tests {
    /// <summary>
    /// The tests share no fields, and each one starts from Scene.New and builds the whole world it
    /// needs.
    /// </summary>
    public class CharacterTests {

        // The HUD's stamina bar the Stamina component scales
        static Transform StaminaBar() {
            // Builds Canvas, then Stamina Bar, then Stamina, each with a RectTransform, and
            // returns the innermost one. Tests read its localScale.x as the stamina fraction; for
            // example, 60 of 100 reads as .6.
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var bar = new GameObject("Stamina Bar", typeof(RectTransform));
            bar.transform.parent = canvas.transform;
            var fill = new GameObject("Stamina", typeof(RectTransform));
            fill.transform.parent = bar.transform;
            return fill.transform;
        }

        /// <summary>
        /// Holds value from time 0 to until, then drops to 0 within .01 s. For example, Pulse(12,
        /// .3) gives 12 up to .3 s and 0 from .31 s on.
        /// </summary>
        static AnimationCurve Pulse(float value, float until) {
            return new AnimationCurve(new Keyframe(0, value), new Keyframe(until, value), new Keyframe(until + .01f, 0));
        }

        // A Motion on the character: rises (and goes forward) for a while
        static Motion AddMotion(GameObject character, float up, float forward, float time) {
            // maxTime 2 is longer than every pulse passed here (.3 and .4 s). Each axis is enabled
            // only when its amount is nonzero, and rotation gets a default RotationMotion.
            var motion = character.AddComponent<Motion>();
            motion.maxTime = 2f;
            motion.height = new HeightMotion { enable = up != 0, multiplier = 1, curve = Pulse(up, time) };
            motion.distance = new DistanceMotion { enable = forward != 0, multiplier = 1, curve = Pulse(forward, time) };
            motion.rotation = new RotationMotion();
            return motion;
        }

        // A player on the ground that walks and jumps under the user's input
        static GameObject JumpingPlayer(out Stamina stamina) {
            // The floor's top is at y 0 (center -.5, height 1) and the player starts 1 above it.
            // High jump and dodge share one motion that rises at 12 for .3 s. staminaUseage 40
            // against a start of 100 is what the first test's bar values are built on.
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(200, 1, 200));
            Scene.MainCamera(new Vector3(0, 2, -6));
            var player = new GameObject("Player");
            player.transform.position = new Vector3(0, 1, 0);
            player.AddComponent<LocomotionUserInput>();
            player.AddComponent<JumpUserInput>();
            var jumps = player.GetComponent<Jumps>();
            var motion = AddMotion(player, 12f, 0f, .3f);
            jumps.highJump = Scene.Action("HighJump", motion);
            jumps.dodge = Scene.Action("Dodge", motion);
            jumps.staminaUseage = 40;
            jumps.setMidairTime = .2f;
            player.GetComponent<MidairTester>().timeToBeConsideredMidair = .1f;
            stamina = player.GetComponent<Stamina>();
            stamina.startStamina = 100;
            stamina.regenerationSpeed = 50;
            return player;
        }

        /// <summary>
        /// Presses Jump for exactly one step, releases it, then samples 120 more steps and returns
        /// the peak rise above the start height. A result near 0 means no jump took place.
        /// </summary>
        static float Jump(GameObject player) {
            float ground = player.transform.position.y, top = ground;
            Input.SetButton("Jump", true);
            Engine.Step();
            Input.SetButton("Jump", false);
            for (int i = 0; i < 120; i++) {
                Engine.Step();
                top = Mathf.Max(top, player.transform.position.y);
            }
            return top - ground;
        }

        /// <summary>
        /// Regeneration is zeroed, so the bar moves only when stamina is spent. The high jump
        /// leaves it at 1, and each sprinting dodge takes 40 (1 to .6 to .2). The third try finds
        /// 20 &lt; 40, so it neither jumps nor spends. Afterwards regenerationSpeed 4 for 3 s adds
        /// 12, and 20 + 12 = 32 gives the final .32.
        /// </summary>
        [Fact]
        public void JumpButtonJumpsAndDodgesWhileSprintingUntilStaminaRunsOut() {
            Scene.New();
            Stamina stamina;
            var player = JumpingPlayer(out stamina);
            var bar = StaminaBar();
            stamina.regenerationSpeed = 0;
            Engine.Run(.5f);

            Assert.True(Jump(player) > 1f, "high jump");
            Assert.Equal(1f, bar.localScale.x, 3);

            // Holding forward together with Sprint is the state in which the following Jump
            // presses are checked as stamina-costing dodges.
            Input.SetAxis("Keyboard Vertical", 1f);
            Input.SetButton("Sprint", true);
            Engine.Run(.3f);
            Assert.True(Jump(player) > 1f, "first dodge");
            Assert.Equal(.6f, bar.localScale.x, 3);
            Assert.True(Jump(player) > 1f, "second dodge");
            Assert.Equal(.2f, bar.localScale.x, 3);
            Assert.True(Jump(player) < .1f, "no stamina left for a third dodge");
            Assert.Equal(.2f, bar.localScale.x, 3);
            // Forward input stays held through all three jumps, so the player keeps moving along
            // z, more than 5 in total.
            Assert.True(player.transform.position.z > 5f, "walked on meanwhile");
            stamina.regenerationSpeed = 4;
            Engine.Run(3f);
            Assert.Equal(.32f, bar.localScale.x, 2);
        }

        /// <summary>
        /// The player starts 8 above the floor with no input for 18 steps, then holds right for the
        /// rest of the fall. The loop ends only once step 18 is passed and the player is no longer
        /// midair.
        /// </summary>
        [Fact]
        public void PlayerTurningInTheAirKeepsMostOfItsTakeOffDirection() {
            Scene.New();
            Stamina stamina;
            var player = JumpingPlayer(out stamina);
            StaminaBar();
            player.transform.position = new Vector3(0, 8, 0);
            player.GetComponent<PlayerLocomotion>().midairMoveSpeedLerp = 5f;
            var midair = player.GetComponent<MidairTester>();
            int went = 0;
            for (int i = 0; i < 18 || midair.IsMidair; i++) {
                if (i == 18) Input.SetAxis("Keyboard Horizontal", 1f);
                Engine.Step();
                went += midair.JustWentMidair ? 1 : 0;
            }
            var at = player.transform.position;
            // Forward travel must exceed three times the sideways drift, and JustWentMidair must
            // fire exactly once during the whole fall.
            Assert.True(at.z > 3 * at.x, went + " frames, moved " + at);
            Assert.Equal(1, went);
        }

        /// <summary>
        /// Walking speed is measured over one steady second, then gallop is measured after two
        /// seconds of easing in. Target speeds of 10.3 to 10.5 while galloping against 7 to 7.1
        /// after release, and an animator speed near 1.5, show a factor of about 1.48. The field of
        /// view widens from 60 to about 94.
        /// </summary>
        [Fact]
        public void GallopSpeedsUpWidensViewAndHoldsStaminaRegenUntilReleased() {
            Scene.New();
            Scene.FreshSave();
            Stamina stamina;
            var player = JumpingPlayer(out stamina);
            var bar = StaminaBar();
            var cam = Camera.main;
            cam.gameObject.AddComponent<FieldOfViewManager>();
            Scene.Global(cam.gameObject, player);
            var gallop = player.AddComponent<Gallop>();
            gallop.gallopLerp = 5f;
            gallop.animationSpeed = 1f;
            var locomotion = player.GetComponent<PlayerLocomotion>();
            Engine.Step();

            Input.SetAxis("Keyboard Vertical", 1f);
            Engine.Run(1f);
            float walkStart = player.transform.position.z;
            Engine.Run(1f);
            float walked = player.transform.position.z - walkStart;

            Input.SetButton("Gallop", true);
            Engine.Run(2f);
            // Spending 50 while Gallop is still held leaves the bar at .5 a second later, so no
            // regeneration happens during the gallop even at 50 per second.
            stamina.TryUseStamina(50);
            float gallopStart = player.transform.position.z;
            Engine.Run(1f);
            float galloped = player.transform.position.z - gallopStart;
            Assert.InRange(locomotion.currentTargetMoveSpeed, 10.3f, 10.5f);
            Assert.True(galloped > walked * 1.4f, walked + " then " + galloped);
            Assert.InRange(cam.fieldOfView, 93f, 95f);
            Assert.InRange(player.GetComponent<Animator>().speed, 1.48f, 1.5f);
            Assert.Equal(.5f, bar.localScale.x, 3);

            // After release, regeneration at 50 per second restores about 25 in .5 s, putting the
            // bar above .7. It reaches the cap of 1 within the next 2.5 s, by which time speed and
            // field of view are back to walking values.
            Input.SetButton("Gallop", false);
            Engine.Run(.5f);
            Assert.True(bar.localScale.x > .7f, "stamina regenerates: " + bar.localScale.x);
            Engine.Run(2.5f);
            Assert.Equal(1f, bar.localScale.x, 3);
            Assert.InRange(locomotion.currentTargetMoveSpeed, 7f, 7.1f);
            Assert.InRange(cam.fieldOfView, 60f, 60.5f);
        }

        /// <summary>
        /// Subscribes to the four action events for one context and records them as strings in
        /// arrival order. Begun and ended entries carry the action's uniqueID and the other two
        /// carry no id, so tests compare whole sequences.
        /// </summary>
        class EventLog : EventListener<ActionBegun>, EventListener<ActionEnded>, EventListener<ActionTimedOut>, EventListener<ActionCouldNotExecute> {
            public readonly List<string> seen = new List<string>();
            public EventLog(object context) {
                EventManager.RegisterListener<ActionBegun>(this, context);
                EventManager.RegisterListener<ActionEnded>(this, context);
                EventManager.RegisterListener<ActionTimedOut>(this, context);
                EventManager.RegisterListener<ActionCouldNotExecute>(this, context);
            }
            public void HandleEvent(ActionBegun evt) { seen.Add("begun " + evt.Action.uniqueID); }
            public void HandleEvent(ActionEnded evt) { seen.Add("ended " + evt.Action.uniqueID); }
            public void HandleEvent(ActionTimedOut evt) { seen.Add("timed out"); }
            public void HandleEvent(ActionCouldNotExecute evt) { seen.Add("could not execute"); }
        }

        /// <summary>
        /// An actor standing on a 50 by 50 floor with an ActionExecutor and a CharacterMover. The
        /// Animator is fetched rather than added and handed back, so tests can set its states by
        /// hand.
        /// </summary>
        static ActionExecutor Actor(out Animator animator) {
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(50, 1, 50));
            var actor = new GameObject("Actor");
            actor.transform.position = new Vector3(0, 1, 0);
            var executor = actor.AddComponent<ActionExecutor>();
            actor.AddComponent<CharacterMover>();
            animator = actor.GetComponent<Animator>();
            return executor;
        }

        /// <summary>
        /// Swing moves forward at 3 for .4 s and plays dust .1 s after it starts. Its break point
        /// window runs from .5 to 1 within limits 0 to 1 and allows Kick or Swing itself to follow.
        /// </summary>
        [Fact]
        public void ActionRunsItsMotionAndEffectsAndHandsOverThroughItsBreakPoint() {
            Scene.New();
            Animator animator;
            var executor = Actor(out animator);
            var actor = executor.gameObject;
            actor.AddComponent<AudioPitchRandomizer>();
            var dust = new GameObject("Dust").AddComponent<ParticleSystem>();
            dust.playOnAwake = false;
            var swing = Scene.Action("Swing", AddMotion(actor, 0f, 3f, .4f));
            swing.startEffects = new[] { new EffectSelector { select = ActionExecutorEffects.PARTICLES, particleEffect = new ParticleEffect { particles = dust, delay = .1f } } };
            swing.transitionBreakPoints = new[] { new BreakPoint { window = new MinMaxSlider(.5f, 1f, 0f, 1f), transitions = new[] { "Kick", "Swing" }, transitionToSelf = true } };
            var kick = Scene.Action("Kick");
            var context = new object();
            // own listens on the actor object and theirs on the context passed to EnqueueAction.
            // Both are expected to receive the same four events.
            var own = new EventLog(actor);
            var theirs = new EventLog(context);
            Engine.Step();

            // Enqueuing on an idle executor starts the action at once: the Swing bool is set and
            // AudioPitchRandomizer has moved the pitch off 1. The dust is still waiting out its .1
            // s delay.
            executor.EnqueueAction(swing, false, 1f, context);
            Assert.True(animator.GetBool("Swing"));
            Assert.NotEqual(1f, actor.GetComponent<AudioSource>().pitch);
            Assert.False(dust.isPlaying);
            Engine.Step();
            // The state is entered by hand because no controller plays it. After .2 s the Swing
            // bool has been cleared and the delayed dust is playing.
            animator.SetCurrentState(0, "Swing", 0f, 1f);
            Engine.Run(.2f);
            Assert.False(animator.GetBool("Swing"));
            Assert.True(dust.isPlaying);

            // Kick is queued .2 s into Swing. At .4 s Swing is still current because the .5 window
            // has not opened, and at .6 s Kick has taken over. By then Swing's forward 3 over its
            // .4 s pulse gives z of about 1.2.
            executor.EnqueueAction(kick, false, 5f, context);
            Engine.Run(.2f);
            Assert.Same(swing, executor.GetCurrentAction());
            Engine.Run(.2f);
            Assert.Same(kick, executor.GetCurrentAction());
            Assert.True(animator.GetBool("Kick"));
            Assert.InRange(actor.transform.position.z, 1.1f, 1.3f);

            // Entering Kick and then Idle ends Kick and leaves the executor empty.
            animator.SetCurrentState(0, "Kick");
            Engine.Step();
            animator.SetCurrentState(0, "Idle");
            Engine.Step();
            Assert.False(executor.IsInAction());
            var expected = new[] { "begun Swing", "ended Swing", "begun Kick", "ended Kick" };
            Assert.Equal(expected, own.seen);
            Assert.Equal(expected, theirs.seen);

            // A second Swing enqueued while Swing runs goes through transitionToSelf. After .6 s
            // the state's normalized time is back between 0 and .2, which shows that it restarted.
            executor.EnqueueAction(swing, false, 5f, context);
            animator.SetCurrentState(0, "Swing");
            executor.EnqueueAction(swing, false, 5f, context); // replayed through its own break point
            Engine.Run(.6f);
            Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0f, .2f);
        }

        /// <summary>
        /// Nothing is running when combo arrives, and combo has mustStartThroughBreakPoint set, so
        /// it is rejected outright. hold is enqueued with the true flag and runs until it is ended
        /// by hand. late has a .1 s timeout and waits behind hold.
        /// </summary>
        [Fact]
        public void ActionsThatMissTheirBreakPointOrTimeOutAreDropped() {
            Scene.New();
            Animator animator;
            var executor = Actor(out animator);
            var hold = Scene.Action("Hold");
            var combo = Scene.Action("Combo");
            combo.mustStartThroughBreakPoint = true;
            var late = Scene.Action("Late");
            var context = new object();
            var log = new EventLog(context);
            Engine.Step();

            executor.EnqueueAction(combo, false, 1f, context);
            executor.EnqueueAction(hold, true, 1f, context);
            executor.EnqueueAction(late, false, .1f, context);
            Engine.Run(.1f);
            // Hold cannot be ended by hand at .1 s but can at .3 s.
            Assert.False(executor.TryManualEnd());
            Engine.Run(.2f);
            Assert.True(executor.TryManualEnd());
            Engine.Step();
            Assert.False(executor.IsInAction());
            // Expected order: the combo's rejection, then Hold's start and end, and only after
            // that the timeout of late.
            Assert.Equal(new[] { "could not execute", "begun Hold", "ended Hold", "timed out" }, log.seen);
        }

        /// <summary>
        /// A bare body with a CharacterMover at the given position; each test adds the testers and
        /// effects it needs.
        /// </summary>
        static GameObject Walker(string name, Vector3 at) {
            var body = new GameObject(name);
            body.transform.position = at;
            body.AddComponent<CharacterMover>();
            return body;
        }

        /// <summary>
        /// The ramp is tilted 50° about z for the slider. At x 40 a solid floor with its top at
        /// -2.5 lies under a Water trigger box spanning y -2.5 to -.5. Wader starts .8 above the
        /// water's top and Diver 8.5 above it.
        /// </summary>
        [Fact]
        public void CharacterSlidesDownSteepSlopeAndSplashesOrRipplesIntoWater() {
            Scene.New();
            var ramp = Scene.Floor(new Vector3(0, 0, 0), new Vector3(20, 1, 20));
            ramp.transform.rotation = Quaternion.Euler(0, 0, 50);
            var slider = Walker("Slider", new Vector3(0, 3, 0));
            var ground = slider.AddComponent<SlopeSlider>().GetComponent<FlatGroundTester>();

            Scene.Floor(new Vector3(40, -3, 0), new Vector3(20, 1, 20));
            var water = Scene.Floor(new Vector3(40, -1.5f, 0), new Vector3(20, 2, 20), "Water");
            water.GetComponent<BoxCollider>().isTrigger = true;
            var splash = new GameObject("Splash");
            var ripple = new GameObject("Ripple");
            var diver = Walker("Diver", new Vector3(40, 8, 0));
            var wader = Walker("Wader", new Vector3(45, .3f, 0));
            foreach (var body in new[] { diver, wader }) {
                var effects = body.AddComponent<WaterEffects>();
                effects.splashEffect = splash;
                effects.rippleEffect = ripple;
                effects.splashThreshold = 3f;
                body.AddComponent<MidairTester>().timeToBeConsideredMidair = .1f;
            }
            var midair = diver.GetComponent<MidairTester>();
            // After .5 s the diver is still falling, with about .5 s of air time and no swimming
            // yet, while the wader is already in the water.
            Engine.Run(.5f);
            Assert.True(midair.IsMidair);
            Assert.InRange(midair.AirTime, .4f, .6f);
            Assert.False(diver.GetComponent<WaterTester>().IsSwimming);
            Assert.True(wader.GetComponent<WaterTester>().IsSwimming);
            Assert.True(ground.OnSlope);
            // SlopeAngle must match the ramp's 50° tilt within one degree.
            Assert.InRange(ground.SlopeAngle, 49f, 51f);
            float x = slider.transform.position.x;
            Engine.Run(1f);

            // A +50° turn about z raises the +x side, so downhill is toward -x; the slider must
            // move more than 2 that way in one second.
            Assert.True(slider.transform.position.x < x - 2f, "slid downhill: " + slider.transform.position);
            Assert.True(diver.GetComponent<WaterTester>().IsSwimming);
            // Instantiated effects are found by their (Clone) suffix and sorted by name, so Ripple
            // comes first. Exactly one of each is expected, and the splash sits at y -1.5, the
            // water object's center height.
            var clones = Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).OrderBy(t => t.name).ToList();
            Assert.Equal(new[] { "Ripple(Clone)", "Splash(Clone)" }, clones.Select(t => t.name));
            Assert.Equal(-1.5f, clones[1].position.y, 3);
        }

        /// <summary>
        /// Both slabs tilt 15° about x, but only ramp is tagged Walkable. So Tilted aligns with its
        /// ground, since 15 is within maxAngleFromUp 40, while Upright stays vertical above the
        /// untagged rock.
        /// </summary>
        [Fact]
        public void TiltPredictFollowAndRaySenseTrackTheirTargets() {
            Scene.New();
            var ramp = Scene.Floor(new Vector3(0, 0, 0), new Vector3(20, 1, 20), "Walkable");
            ramp.transform.rotation = Quaternion.Euler(15, 0, 0);
            var rock = Scene.Floor(new Vector3(30, 0, 0), new Vector3(20, 1, 20));
            rock.transform.rotation = Quaternion.Euler(15, 0, 0);
            var tilted = new GameObject("Tilted");
            var upright = new GameObject("Upright");
            upright.transform.position = new Vector3(30, 2, 0);
            tilted.transform.position = new Vector3(0, 2, 0);
            foreach (var t in new[] { tilted, upright }) {
                var tilt = t.AddComponent<TiltToGround>();
                tilt.walkableTag = "Walkable";
                tilt.maxAngleFromUp = 40f;
            }
            // layerMask -1 covers every layer. With a 1.5 ray and a .2 s threshold, the body
            // counts as grounded while on the ramp and as midair .3 s after being lifted 10 up.
            var ray = tilted.AddComponent<RayMidairTester>();
            ray.layerMask = -1;
            ray.raycastDistance = 1.5f;
            ray.characterRadius = .3f;
            ray.timeToBeConsideredMidair = .2f;

            var mover = new GameObject("Mover");
            var predictor = mover.AddComponent<MotionPredictor>();
            predictor.samplePeriod = .25f;
            var follower = new GameObject("Follower").AddComponent<FollowTransform>();
            follower.target = mover.transform;
            follower.positionSpeed = 2f;
            follower.rotationSpeed = 2f;
            Engine.Step();
            Assert.InRange(Vector3.Angle(tilted.transform.up, ramp.transform.up), 0f, 1f);
            Assert.Equal(Vector3.up, upright.transform.up);

            // Each step moves the mover 3/60 along x and turns it 90/60 degrees, for 60 steps. The
            // predictor's expected averages of about 3 per second and 90° per second match these
            // amounts over those 60 steps.
            for (int i = 0; i < 60; i++) {
                mover.transform.position += new Vector3(3f / 60, 0, 0);
                mover.transform.Rotate(0, 90f / 60, 0);
                Engine.Step();
            }
            Assert.InRange(predictor.AverageMovePerSecond.x, 2.9f, 3.1f);
            Assert.InRange(predictor.AverageRotatePerSecond, 88f, 92f);
            // At positionSpeed 2 the follower trails the mover, which is at x 3, somewhere between
            // 1 and 2.5. StartInfiniteFollow then puts it exactly on the mover after one step.
            Assert.InRange(follower.transform.position.x, 1f, 2.5f);
            follower.StartInfiniteFollow();
            Engine.Step();
            Assert.Equal(mover.transform.position, follower.transform.position);
            Assert.False(ray.IsMidair);
            Assert.True(ray.GroundTime > .9f);

            tilted.transform.position += Vector3.up * 10f;
            Engine.Run(.3f);
            Assert.True(ray.IsMidair);
        }

        /// <summary>
        /// A sphere of radius .5 at a point, a plain collider for the idle look to find.
        /// </summary>
        static void Prop(string name, Vector3 at) {
            var prop = new GameObject(name);
            prop.AddComponent<SphereCollider>().radius = .5f;
            prop.transform.position = at;
        }

        /// <summary>
        /// The head sits 1.5 above the player, and the camera at z -5 with CameraOrbit gives the
        /// default look direction. Four props surround the player: Statue and Tree ahead, Behind at
        /// z -4, and Too Close 2 ahead. Only Statue is asserted as the glance target.
        /// </summary>
        [Fact]
        public void HeadFollowsTheCameraLooksBackForSelfieAndGlancesAtNearbyThingsWhenIdle() {
            Scene.New();
            var player = new GameObject("Player");
            var head = new GameObject("Head").transform;
            head.parent = player.transform;
            head.localPosition = new Vector3(0, 1.5f, 0);
            var look = player.AddComponent<LookManager>();
            look.headPosition = head;
            player.AddComponent<PlayerLook>().lookAtCameraDot = -.5f;
            var idle = player.AddComponent<PlayerIdleLook>();
            idle.timeStillToBeIdle = 1f;
            idle.layersOfInterest = -1;
            player.GetComponent<MotionPredictor>().samplePeriod = .1f;
            var cam = Scene.MainCamera(new Vector3(0, 2, -5));
            cam.AddComponent<CameraOrbit>();
            Scene.Global(cam, player);
            Prop("Statue", new Vector3(6, 1, 5));
            Prop("Tree", new Vector3(-2, 1, 8.5f));
            Prop("Behind", new Vector3(2, 1, -4));
            Prop("Too Close", new Vector3(0, 1, 2));
            Engine.Run(.5f);
            Assert.InRange(Vector3.Angle(look.direction, cam.transform.forward), 0f, .1f);
            Assert.InRange(Vector3.Angle(head.forward, cam.transform.forward), 0f, 1f);

            // Holding Selfie for one step turns the look from the head toward the camera's
            // position.
            Input.SetButton("Selfie", true);
            Engine.Step();
            Assert.InRange(Vector3.Angle(look.direction, cam.transform.position - head.position), 0f, .1f);
            Input.SetButton("Selfie", false);

            // After a still second (timeStillToBeIdle 1) the look points at Statue. Comparing with
            // Statue's raw position works because the player is at the origin. The head needs
            // another .5 s to follow within 1°.
            Engine.Run(1f);
            var statue = new Vector3(6, 1, 5);
            Assert.InRange(Vector3.Angle(look.direction, statue), 0f, .1f);
            Engine.Run(.5f);
            Assert.InRange(Vector3.Angle(head.forward, statue), 0f, 1f);

            // Moving 1 along x over ten steps ends idling. The look returns within 3° of the
            // camera's forward and turns more than 20° away from Statue.
            for (int i = 0; i < 10; i++) {
                player.transform.position += new Vector3(.1f, 0, 0);
                Engine.Step();
            }
            Assert.InRange(Vector3.Angle(look.direction, cam.transform.forward), 0f, 3f);
            Assert.True(Vector3.Angle(look.direction, statue - player.transform.position) > 20f);
        }

        [Fact]
        public void FootstepsAndDustFollowTheCharactersSpeedAndStopInTheAir() {
            Scene.New();
            // App is built inactive, so AudioClipManager gets its CHARACTER_STEPS group (at most 5
            // clips) before either component awakes on activation.
            var app = new GameObject("App");
            app.SetActive(false);
            app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.CHARACTER_STEPS, maxClips = 5 } };
            app.AddComponent<GlobalRequirements>();
            app.SetActive(true);
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(200, 1, 200));
            var walker = Walker("Walker", new Vector3(0, 1, 0));
            walker.AddComponent<MidairTester>().timeToBeConsideredMidair = .1f;
            var steps = walker.AddComponent<RandomAudioClipPlayer>();
            steps.playNextClip = PlayMode.AFTER_X_SECONDS;
            steps.group = AudioGroupName.CHARACTER_STEPS;
            var step = new AudioClip("step", .05f);
            steps.clips = new[] { step };
            var adjust = walker.AddComponent<AdjustAudioToMovement>();
            adjust.player = steps;
            adjust.motion = walker.AddComponent<MotionPredictor>();
            adjust.motion.samplePeriod = .1f;
            // Volume is expected to follow speed over maxExpectedSpeed 7: 3.5 gives .5 and 10.5
            // gives 1.5, as the assertions below check.
            adjust.maxExpectedSpeed = 7f;
            adjust.volumeMultiplier = 1f;
            adjust.volumeLerp = 5f;
            var dust = new GameObject("Dust").AddComponent<DustControl>();
            dust.transform.parent = walker.transform;
            var mover = walker.GetComponent<CharacterMover>();
            // Moves the walker for 60 steps at speed/60 per step. Each step it counts AudioSources
            // that are playing at time 0, which are sounds that started on that step.
            System.Func<float, int> walk = speed => {
                int played = 0;
                for (int i = 0; i < 60; i++) {
                    mover.AddMove(Vector3.forward * speed / 60);
                    Engine.Step();
                    played += walker.GetComponents<AudioSource>().Count(a => a.isPlaying && a.time == 0f);
                }
                return played;
            };
            // Standing still turns the step player off and leaves dust emission at 10.
            walk(0);
            Assert.False(steps.enable);
            Assert.Equal(10f, dust.GetComponent<ParticleSystem>().emissionRate);

            // At 3.5 the walker makes 6 to 9 step sounds in 60 steps, and dust emission is 14.
            int walking = walk(3.5f);
            Assert.True(steps.enable);
            Assert.InRange(steps.settings.Volume, .49f, .51f);
            Assert.InRange(walking, 6, 9);
            Assert.InRange(dust.GetComponent<ParticleSystem>().emissionRate, 13.9f, 14.1f);
            // At 10.5 the step interval is expected at .08, with 11 to 13 sounds in 60 steps and
            // dust emission at 35.
            int running = walk(10.5f);
            Assert.InRange(steps.settings.Volume, 1.49f, 1.51f);
            Assert.InRange(steps.afterSecondsInterval, .079f, .081f);
            Assert.InRange(running, 11, 13);
            Assert.Equal(35f, dust.GetComponent<ParticleSystem>().emissionRate);

            // SetMidair(3) forces the midair state. One walk lets it take effect, then the next 60
            // steps must start no sound.
            walker.GetComponent<MidairTester>().SetMidair(3f);
            walk(10.5f);
            Assert.False(steps.enable);
            Assert.Equal(0, walk(10.5f));
        }

        /// <summary>
        /// Skeleton with HAT, TIE and SOCKS bones named after their type plus " Bone", each at a
        /// local y equal to the enum's numeric value and listed as a mount point. The body is a
        /// SkinnedMeshRenderer with two Diffuse materials; material 1 is the one the outfit
        /// colours.
        /// </summary>
        static GameObject Pony(string name, out Renderer body) {
            var pony = new GameObject(name);
            var skeleton = new GameObject("Skeleton").transform;
            skeleton.parent = pony.transform;
            var mounts = pony.AddComponent<ClothingMountList>();
            mounts.mountPoints = new[] { ClothingType.HAT, ClothingType.TIE, ClothingType.SOCKS }.Select(type => {
                var bone = new GameObject(type + " Bone").transform;
                bone.parent = skeleton;
                bone.localPosition = new Vector3(0, (int)type, 1);
                return new MountPoint { type = type, mount = bone };
            }).ToArray();
            pony.AddComponent<ClothingManager>().root = skeleton.gameObject;
            body = pony.AddComponent<SkinnedMeshRenderer>();
            body.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
            return pony;
        }

        /// <summary>
        /// A prefab parked at x 100 that holds an article component of type T set to the given
        /// slot.
        /// </summary>
        static GameObject Article<T>(string name, ClothingType type) where T : ClothingArticle {
            var prefab = new GameObject(name);
            prefab.transform.position = new Vector3(100, 0, 0);
            prefab.AddComponent<T>().type = type;
            return prefab;
        }

        /// <summary>
        /// Top Hat is the default hat. The outfit swaps it for Cap with a texture override, adds
        /// Socks, and colours material 1 red. Socks carries its own bone named "SOCKS Bone", which
        /// must be rebound to the pony's bone of that name. The Tie pickup carries a material
        /// override and a .1 local offset that must survive mounting.
        /// </summary>
        [Fact]
        public void CharactersAreDressedByDefaultByOutfitsRandomlyAndByPickingClothingUp() {
            Scene.New();
            new GameObject("Global Parent").AddComponent<GlobalParent>();
            var topHat = Article<MountedClothing>("Top Hat", ClothingType.HAT);
            var cap = Article<MountedClothing>("Cap", ClothingType.HAT);
            cap.AddComponent<MeshRenderer>();
            var socks = Article<SkinnedMeshClothing>("Socks", ClothingType.SOCKS);
            var sockBone = new GameObject("SOCKS Bone").transform;
            sockBone.parent = socks.transform;
            socks.AddComponent<SkinnedMeshRenderer>().bones = new[] { sockBone };
            var tie = Article<MountedClothing>("Tie", ClothingType.TIE);
            tie.transform.localPosition = new Vector3(0, .1f, 0);
            tie.AddComponent<MeshRenderer>();
            Renderer body;
            var pony = Pony("Pony", out body);
            pony.AddComponent<DefaultClothing>().clothing = new[] { topHat };
            var texture = new Texture2D(2, 2);
            var red = new Color(.8f, .2f, .2f);
            var outfit = ScriptableObject.CreateInstance<CharacterOutfit>();
            outfit.clothing = new[] { new OutfitClothing { prefab = cap, textureOverride = texture }, new OutfitClothing { prefab = socks } };
            outfit.characterColours = new[] { new MaterialColorOverride { material = 1, key = "_Color", colour = red } };
            var pickup = new GameObject("Tie Pickup").AddComponent<ApplyClothing>();
            pickup.prefab = tie;
            pickup.materialOverride = new Material(Shader.Find("Diffuse"));
            // After the first step the default hat is mounted, and a Tie clone already waits,
            // inactive, in the Clothing Pool under GlobalParent.
            Engine.Step();
            var hat = pony.transform.Find("Skeleton/HAT Bone");
            Assert.Equal(new[] { "Top Hat(Clone)" }, hat.Cast<Transform>().Select(t => t.name));
            Assert.False(GlobalParent.GetSubParent("Clothing Pool").Find("Tie(Clone)").gameObject.activeSelf);

            var manager = pony.AddComponent<OutfitManager>();
            manager.characterRenderer = body;
            manager.ApplyOutfit(outfit);
            // The outfit and the pickup are applied in the same frame. Afterwards the hat bone
            // must hold only Cap, with the outfit's texture on its material.
            pickup.Trigger(pony);
            Engine.Step();
            Assert.Equal(new[] { "Cap(Clone)" }, hat.Cast<Transform>().Select(t => t.name));
            Assert.Same(texture, hat.GetChild(0).GetComponent<Renderer>().sharedMaterial.mainTexture);
            var sockClone = pony.transform.Find("Skeleton/Socks(Clone)");
            Assert.Same(pony.transform.Find("Skeleton/SOCKS Bone"), sockClone.GetComponent<SkinnedMeshRenderer>().bones[0]);
            Assert.Equal(red, body.sharedMaterials[1].GetColor("_Color"));
            var wornTie = pony.transform.Find("Skeleton/TIE Bone/Tie(Clone)");
            Assert.True(wornTie.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, .1f, 0), wornTie.localPosition);
            Assert.Same(pickup.materialOverride, wornTie.GetComponent<Renderer>().sharedMaterial);
            // Picking up the same tie again keeps the worn instance instead of adding another.
            pickup.Trigger(pony);
            Engine.Step();
            Assert.Same(wornTie, pony.transform.Find("Skeleton/TIE Bone/Tie(Clone)"));

            Renderer ragdollBody;
            var ragdoll = Pony("Ragdoll", out ragdollBody);
            ragdoll.AddComponent<OutfitManager>().characterRenderer = ragdollBody;
            // A RagdollEvent raised on the pony copies its outfit, including the red colour, to
            // the ragdoll.
            EventManager.Trigger(new RagdollEvent(ragdoll), pony);
            Assert.NotNull(ragdoll.transform.Find("Skeleton/HAT Bone/Cap(Clone)"));
            Assert.Equal(red, ragdollBody.sharedMaterials[1].GetColor("_Color"));

            Renderer randomBody;
            var stranger = Pony("Stranger", out randomBody);
            // Stranger is built inactive so RandomOutfitter has its outfits and hue range when it
            // wakes. Red (.8, .2, .2) has hue 0, so ±20 wraps to at most 20 or at least 340. The
            // outfit asset's own colour must stay unchanged.
            stranger.SetActive(false);
            stranger.AddComponent<OutfitManager>().characterRenderer = randomBody;
            var randomOutfitter = stranger.AddComponent<RandomOutfitter>();
            randomOutfitter.outfits = new[] { outfit };
            randomOutfitter.hueRandomness = 20f;
            stranger.SetActive(true);
            Engine.Step();
            Assert.NotNull(stranger.transform.Find("Skeleton/HAT Bone/Cap(Clone)"));
            var hue = HSLColor.FromRGBA(randomBody.sharedMaterials[1].GetColor("_Color")).h;
            Assert.True(hue <= 20.01f || hue >= 339.99f, "hue " + hue);
            Assert.Equal(red, outfit.characterColours[0].colour);

            ragdoll.GetComponent<OutfitManager>().ApplyOutfit(outfit); // dressed before its ClothingManager started
            Engine.Step();
            // Exactly one child must remain on the hat bone, so dressing the ragdoll again does
            // not stack a second cap.
            Assert.Single(ragdoll.transform.Find("Skeleton/HAT Bone").Cast<Transform>());
        }
    }
}
