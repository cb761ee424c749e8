/*
 * Builds small Unity scenes through the Scene and Engine helpers and drives them frame by frame to
 * check two things: how a turret NPC aims its Projectile spell, and how a player's ObjectUser
 * selects and uses objects it walks up to. In the turret tests, the NPC's SpellControlAI holds
 * AISpellProperties made by Spell. A TurretControl RAIN action is executed once per tick before
 * each engine frame, and the first projectile found in the scene is judged by its forward
 * direction. In the usage tests, each UseableObject gets a trigger sphere and listeners that
 * append "select", "use", "completed" or "deselect" to a shared log. Assertions then compare that
 * log with crate, lever and video state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.AI;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Player.Pickups;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.ObjectUseage;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.RainActions;
using Assets.Scripts.Serializable.NPC;
using Assets.Scripts.Serializable.NPC.SpellAISystem;
using Assets.Scripts.Serializable.NPC.SpellAISystem.ConditionTypes;
using Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes;
using RAIN.Core;
using RAIN.Entities;
using RAIN.Representation;
using UnityEngine;
using Xunit;

namespace Tests {
    public class NpcInteractionTests {
        // ---- J46: a turret NPC casting a Projectile spell, aimed by its spell AIs ----

        // Events, spell services, the shot prefab, a floor and a target standing at (10, 1, 0)
        private static GameObject ArenaWithTarget() {
            // Each call starts a new scene, so one test can call this once per case, as the aiming
            // test does.
            Scene.New();
            Scene.SpellServices(Scene.Camera(shake: true));
            Scene.RegisterProjectile();
            // The floor's centre is at y -.5 and its height is 1, so its top is at y 0 and it
            // spans -50..50 in x and z.
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(100, 1, 100));
            var target = new GameObject("Target");
            target.transform.position = new Vector3(10, 1, 0);
            // A 2 m box centred at y 1 spans y 0..2, so the target stands on the floor's top
            // surface.
            target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            return target;
        }

        /// <summary>
        /// Internal so OptionsNetworkTests can reuse it. The ai object goes into the field matching
        /// its runtime type, and the type name passed in is not checked against it. Every kind
        /// except DoNothing gets the single Projectile element from Resources.
        /// </summary>
        internal static AISpellProperties Spell(AITypeName type, SpellAI ai, params Transition[] transitions) {
            var p = new AISpellProperties { AITypeName = type, transitions = transitions };
            if (ai is DoNothing) p.doNothing = (DoNothing)ai;
            else p.elementNames = new[] { Resources.Load<ElementDefinition>("Magic/Elements/Projectile") };
            if (ai is PredictiveAim) p.PredictiveAim = (PredictiveAim)ai;
            if (ai is Throw) p.Throw = (Throw)ai;
            if (ai is AimBetween) p.AimBetween = (AimBetween)ai;
            if (ai is DirectAim) p.DirectAim = (DirectAim)ai;
            return p;
        }

        // A turret at (0, 1, 0) whose RAIN tree runs TurretControl("target", true) from the first frame on
        private static System.Action Turret(GameObject target, params AISpellProperties[] spells) {
            // The NPC stays inactive while its components are added, so their Awake and OnEnable
            // see the spells and filter only once SetActive(true) runs.
            var npc = new GameObject("Turret");
            npc.SetActive(false);
            npc.transform.position = new Vector3(0, 1, 0);
            npc.AddComponent<PhysicalEffects>();
            npc.AddComponent<Magic>().offensiveFilter = new Assets.Scripts.Serializable.TeamDamage.EntityFilter();
            npc.AddComponent<SpellControlAI>().spells = spells;
            npc.AddComponent<TurretAI>();
            npc.SetActive(true);
            // One frame lets the components start up before the RAIN action is started against
            // them.
            Engine.Step();
            // The AI is built by hand, and the "target" entry in working memory is what
            // Expression("target") reads.
            var ai = new AI { Body = npc };
            ai.WorkingMemory.SetItem("target", target);
            var control = new TurretControl { targetGameObject = new Expression("target"), beginBool = new Expression("true") };
            control.Start(ai);
            // Each call of the returned tick is one AI Execute followed by one engine frame, so
            // callers control exactly how many AI decisions happen.
            return () => { control.Execute(ai); Engine.Step(); };
        }

        private static Transform Shot() {
            // Returns null while no projectile exists, which is how FirstShot detects the first
            // cast.
            return Object.FindObjectsOfType(Scene.ProjectileController).Cast<Component>().Select(c => c.transform).FirstOrDefault();
        }

        // Runs the AI frames until the first shot leaves; its flight direction
        private static Vector3 FirstShot(System.Action tick, System.Action eachFrame = null) {
            // Gives up after 120 frames; eachFrame runs before the tick, so the target keeps
            // moving while the turret aims.
            for (int i = 0; i < 120 && Shot() == null; i++) {
                eachFrame?.Invoke();
                tick();
            }
            Assert.NotNull(Shot());
            // The shot's forward vector is taken as its flight direction.
            return Shot().forward;
        }

        private static void AimedAt(Vector3 point, Vector3 shot) {
            // the spell's ACCURACY (.98) lets a shot stray up to 3.6 degrees
            float off = Vector3.Angle(point - new Vector3(0, 1, 0), shot);
            Assert.True(off < 4f, "shot " + shot + " is " + off + " degrees off " + point);
        }

        [Fact]
        public void TurretAimsPredictiveThrownAndBetweenShotsWhereTheirSpellAiSays() {
            // Predictive: the target strafes along +z at 5 m/s; a 10 m/s spell is aimed where it will be on arrival
            GameObject target = ArenaWithTarget();
            // The MotionPredictor samples every .1 s; the 20 strafing frames below give it motion
            // to observe before the turret starts ticking.
            target.AddComponent<EntityRig>();
            target.AddComponent<MotionPredictor>().samplePeriod = .1f;
            // The static velocity of 10 must match the division by 10 in the flight-time
            // calculation below.
            var predictive = new PredictiveAim { getVelocityFrom = SpellVelocitySource.STATIC_VALUE, velocityStaticValue = 10, setTimeValue = .1f, continuousTimeSource = ContinuousTimeSource.SET_VALUE };
            var tick = Turret(target, Spell(AITypeName.PREDICTIVE_AIM, predictive));
            System.Action strafe = () => target.transform.position += new Vector3(0, 0, 5) * Time.deltaTime;
            for (int i = 0; i < 20; i++) { strafe(); Engine.Step(); }
            Vector3 shot = FirstShot(tick, strafe);
            Vector3 at = target.transform.position;
            // Example: with the target about 10 m away, flight is about 1 s, so the expected point
            // lies about 5 m further along +z.
            float flight = Vector3.Distance(at, new Vector3(0, 1, 0)) / 10f;
            AimedAt(at + new Vector3(0, 0, 5 * flight), shot);
            // Aiming 5 m ahead of a target 10 m away is a lead of about atan(5/10), or 26.6
            // degrees, well above the 15-degree check, while aiming straight at it would fail.
            Assert.True(Vector3.Angle(at - new Vector3(0, 1, 0), shot) > 15f, "led the target");

            // Throw: lobbed at 45 degrees toward the standing target
            target = ArenaWithTarget();
            // The cast-time curve is flat at .1 for every velocity from 0 to 20.
            var lob = new Throw { angle = 45, castTimeOverVelocity = AnimationCurve.Linear(0, .1f, 20, .1f) };
            // From (0, 1, 0), the point (10, 11, 0) is 10 m across and 10 m up, which is exactly
            // 45 degrees above the line to the target.
            AimedAt(new Vector3(10, 11, 0), FirstShot(Turret(target, Spell(AITypeName.THROW, lob))));

            // AimBetween: at the ground 4 m from the turret toward the target
            target = ArenaWithTarget();
            var between = new AimBetween { distanceTowards = 4, continuousTimeSource = ContinuousTimeSource.SET_VALUE, setTimeValue = .1f };
            // 4 m toward the target from (0, 1, 0) is (4, 1, 0); dropped onto the floor top at y 0
            // it becomes (4, 0, 0).
            AimedAt(new Vector3(4, 0, 0), FirstShot(Turret(target, Spell(AITypeName.AIM_BETWEEN, between))));

            // AimBetween with no ground below that point: at the point itself
            target = ArenaWithTarget();
            // 60 m toward this target is z 60, beyond the floor's edge at z 50, so there is no
            // ground below the aim point.
            target.transform.position = new Vector3(0, 1, 70);
            between = new AimBetween { distanceTowards = 60, continuousTimeSource = ContinuousTimeSource.SET_VALUE, setTimeValue = .1f };
            AimedAt(new Vector3(0, 1, 60), FirstShot(Turret(target, Spell(AITypeName.AIM_BETWEEN, between))));
        }

        [Fact]
        public void TurretStartsShootingOnlyOnceTheTargetStandsStillInSightWithinRange() {
            GameObject target = ArenaWithTarget();
            // At x 30 the target is outside the 0..15 range condition below.
            target.transform.position = new Vector3(30, 1, 0);
            target.AddComponent<Assets.Scripts.Behaviours.Entities.EntityHitBox>();
            target.AddComponent<Assets.Scripts.Behaviours.Entities.Entity>();
            var sight = new CanSeeTarget();
            // The DoNothing spell holds this transition. The test expects the DIRECT_AIM spell to
            // be selected only once all three conditions hold together.
            var stillAndNear = new Transition {
                conditions = new[] {
                    new ConditionManager { condition = ConditionName.TARGET_NOT_MOVING, targetNotMoving = new TargetNotMoving { timeToBeStill = 1f } },
                    new ConditionManager { condition = ConditionName.TARGET_WITHIN_RANGE, targetWithinRange = new TargetWithinRange { min = 0, max = 15 } },
                    new ConditionManager { condition = ConditionName.CAN_SEE_TARGET, canSeeTarget = sight }
                }
            };
            var tick = Turret(target,
                Spell(AITypeName.DO_NOTHING, new DoNothing(), stillAndNear),
                Spell(AITypeName.DIRECT_AIM, new DirectAim { continuousTimeSource = ContinuousTimeSource.SET_VALUE, setTimeValue = .1f }));
            // Set after Turret because the NPC object exists only once Turret has built it; it is
            // found by its name.
            sight.mountPoint = GameObject.Find("Turret").transform;

            // Standing still but out of range, then walking in: the turret waits
            for (int i = 0; i < 120; i++) tick();
            // Moving at 10 m/s every frame keeps TARGET_NOT_MOVING false, even after the target
            // comes within 15 m.
            for (int i = 0; i < 120; i++) { target.transform.position += new Vector3(-10, 0, 0) * Time.deltaTime; tick(); }
            Assert.Null(Shot());

            // Standing still in range behind a wall: it is not seen; the wall gone, it steps out
            var wall = new GameObject("Wall");
            // The wall is thin in x and 4 m tall and wide, and it stands at x 5 between the turret
            // at x 0 and the target, so it blocks the line at height 1.
            wall.AddComponent<BoxCollider>().size = new Vector3(.2f, 4, 4);
            wall.transform.position = new Vector3(5, 1, 0);
            for (int i = 0; i < 120; i++) tick();
            Assert.Null(Shot());
            wall.SetActive(false);
            // This 1 m step counts as movement and restarts the one-second stillness timer, which
            // is why the time is read only after this tick.
            target.transform.position += new Vector3(-1, 0, 0);
            tick();

            // Standing still in range: after a second the next spell (direct aim) is selected and fires at it
            float stopped = Time.time;
            AimedAt(target.transform.position, FirstShot(tick));
            // With timeToBeStill at 1 s, the first shot is expected between .95 s and 1.2 s after
            // the last move.
            Assert.InRange(Time.time - stopped, .95f, 1.2f);
        }

        // ---- J41: a player with an ObjectUser walks up to useable objects ----

        private static AnimationCurve Line(float from, float to) { return AnimationCurve.Linear(0, from, .5f, to); }

        /// <summary>
        /// The player starts at z -10, outside the reach of every object these tests place near z 5
        /// or x 10.
        /// </summary>
        private static GameObject Player(out System.Action press) {
            Scene.New();
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(100, 1, 100));
            var player = new GameObject("Player");
            player.transform.position = new Vector3(0, 1, -10);
            player.AddComponent<CharacterController>();
            var user = player.AddComponent<ObjectUser>();
            user.characterObject = player;
            user.button = "Use";
            // Each curve runs over .5 s: selection scales and fades the aura in from 0 to 1, and
            // use scales it from 1 to 2 while fading it out.
            user.selectionCurve = new UsageCurves { scaleCurve = Line(0, 1), alphaCurve = Line(0, 1) };
            user.usageCurve = new UsageCurves { scaleCurve = Line(1, 2), alphaCurve = Line(1, 0) };
            // One frame with "Use" held and one with it released, so each call is exactly one
            // press.
            press = () => { Input.SetButton("Use", true); Engine.Step(); Input.SetButton("Use", false); Engine.Step(); };
            return player;
        }

        /// <summary>
        /// The trigger sphere's radius is the reach. An existing UseableObject is reused, and the
        /// listeners record every event in the order it fires.
        /// </summary>
        private static UseableObject Useable(GameObject go, UseageTypeName type, float reach, List<string> log) {
            go.AddComponent<SphereCollider>().radius = reach;
            go.GetComponent<SphereCollider>().isTrigger = true;
            var useable = go.GetComponent<UseableObject>() ?? go.AddComponent<UseableObject>();
            useable.useageType = type;
            useable.events.onSelect.AddListener(g => log.Add("select"));
            useable.events.onUse.AddListener(g => log.Add("use"));
            useable.events.onUseCompleted.AddListener(g => log.Add("completed"));
            useable.events.onDeSelect.AddListener(g => log.Add("deselect"));
            return useable;
        }

        [Fact]
        public void PlayerCarriesATelekineticCrateWhileTheAuraFollowsItsCurves() {
            GameObject player = Player(out var press);
            var positioner = new GameObject("Positioner").transform;
            positioner.parent = player.transform;
            // The positioner sits 1 m up and 1.5 m ahead of the player, which is where a carried
            // object is expected to settle.
            positioner.localPosition = new Vector3(0, 1, 1.5f);
            var telekinesis = player.AddComponent<Telekinesis>();
            telekinesis.positioner = positioner;
            telekinesis.lerpSpeed = 10;
            telekinesis.minHeight = 1;

            var crate = new GameObject("Crate");
            crate.tag = "TELEKINETIC";
            // A default 1 m BoxCollider centred at y .5 rests on the floor top at y 0.
            crate.transform.position = new Vector3(0, .5f, 5);
            crate.AddComponent<BoxCollider>();
            var body = crate.AddComponent<Rigidbody>();
            var aura = new GameObject("Aura");
            aura.transform.parent = crate.transform;
            aura.AddComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(1, 1, 1, .8f));
            var log = new List<string>();
            var useable = Useable(crate, UseageTypeName.TAP, 2, log);
            useable.aura = aura.transform;
            useable.shaderColours = new[] { "_TintColor" };
            Engine.Step();
            Assert.False(aura.activeSelf);

            // Walking up selects it: the aura grows and fades in along the selection curves
            player.transform.position = new Vector3(0, 1, 3.5f);
            Engine.Run(.25f);
            Assert.Equal(new[] { "select" }, log);
            Assert.True(aura.activeSelf);
            // After .25 s of a .5 s curve, the scale is about .5 and the alpha about .5 × .8 = .4,
            // where .8 is the tint alpha set above.
            Assert.InRange(aura.transform.localScale.x, .45f, .55f);
            Assert.InRange(aura.GetComponent<MeshRenderer>().material.GetColor("_TintColor").a, .36f, .44f);

            // Using it lifts it to the positioner and the player carries it; the use curve ends and hides the aura
            press();
            Assert.True(body.isKinematic);
            Engine.Run(1f);
            Assert.Equal(new[] { "select", "use", "completed" }, log);
            Assert.False(aura.activeSelf);
            player.transform.position = new Vector3(3, 1, 3.5f);
            Engine.Run(1f);
            // The positioner's world position is the player at (3, 1, 3.5) plus (0, 1, 1.5), which
            // is (3, 2, 5); a lerp speed of 10 closes in on it within one second.
            Assert.True(Vector3.Distance(crate.transform.position, new Vector3(3, 2, 5)) < .05f, "carried: " + crate.transform.position);

            // Using it again drops it onto the floor; walking away deselects it
            press();
            Engine.Run(1.5f);
            Assert.False(body.isKinematic);
            // Dropped, the 1 m crate comes back to rest with its centre near y .5.
            Assert.InRange(crate.transform.position.y, .4f, .6f);
            player.transform.position = new Vector3(0, 1, -10);
            Engine.Step();
            Assert.Equal("deselect", log.Last());
        }

        [Fact]
        public void ToggleLeverStaysOnAfterThePlayerLeavesUntilSwitchedOff() {
            GameObject player = Player(out var press);
            var pivot = new GameObject("Pivot").transform;
            pivot.position = new Vector3(0, 0, 5);
            var lever = new GameObject("Lever");
            lever.transform.position = new Vector3(0, 1, 5);
            var trigger = lever.AddComponent<LeverTrigger>();
            trigger.pivot = pivot;
            trigger.axis = Vector3.right;
            trigger.toggleAngle = 30;
            trigger.toggleSpeed = 10;
            var log = new List<string>();
            // Each use toggles the lever.
            Useable(lever, UseageTypeName.TOGGLE, 2, log).events.onUse.AddListener(g => trigger.Toggle());
            Engine.Step();
            // The lever sits 1 m above its pivot. Tilted 30 degrees one way about the x axis it is
            // at z 5 + sin 30° = 5.5 and y cos 30° ≈ .87; tilted the other way it is at z 4.5.
            Assert.Equal(5.5f, lever.transform.position.z, 1);
            Engine.Run(1f);
            Assert.Equal(5.5f, lever.transform.position.z, 1);

            // 1.5 m from the lever, inside its 2 m reach.
            player.transform.position = new Vector3(0, 1, 3.5f);
            Engine.Step();
            press();
            Engine.Run(1f);
            Assert.Equal(4.5f, lever.transform.position.z, 1);
            Assert.Equal(.87f, lever.transform.position.y, 1);

            // Out of range it stays on and selected; the next press switches it off and only then deselects it
            player.transform.position = new Vector3(0, 1, -10);
            Engine.Run(.5f);
            // With TOGGLE, leaving the reach produces no "deselect" while the lever is on.
            Assert.Equal(new[] { "select", "use", "completed" }, log);
            press();
            Engine.Run(1f);
            Assert.Equal(5.5f, lever.transform.position.z, 1);
            // The second use is expected to produce no "completed", with the deselect coming only
            // after the lever is switched off.
            Assert.Equal(new[] { "select", "use", "completed", "use", "deselect" }, log);
        }

        [Fact]
        public void AutoUseVideoPickupPlaysItsFramesAsSoonAsThePlayerReachesIt() {
            GameObject player = Player(out var press);
            // Registers three frames under Videos/Intro, named 0, 1 and 2.
            foreach (string frame in new[] { "0", "1", "2" })
                Resources.Register("Videos/Intro/" + frame, new TextAsset("frame " + frame));
            var hud = new GameObject("Video HUD");
            hud.SetActive(false);
            var screen = new GameObject("Screen");
            screen.transform.parent = hud.transform;
            var video = screen.AddComponent<VideoPlayer>();
            video.baseObject = hud;

            var pickup = new GameObject("Tape").AddComponent<VideoPickup>();
            pickup.transform.position = new Vector3(10, 1, 0);
            pickup.folderPath = "Videos/Intro";
            pickup.player = video;
            pickup.framerate = 10;
            var log = new List<string>();
            // With AUTO_USE no press is needed; entering the 1 m trigger is expected to select the
            // tape and use it.
            Useable(pickup.gameObject, UseageTypeName.AUTO_USE, 1, log).events.onUse.AddListener(g => pickup.Trigger());
            Engine.Step();
            Assert.False(hud.activeSelf);

            player.transform.position = new Vector3(9, 1, 0);
            var shown = new List<Sprite>();
            for (int i = 0; i < 40; i++) {
                Engine.Step();
                var sprite = screen.GetComponent<UnityEngine.UI.Image>().sprite;
                // A sprite is recorded only when it differs from the last one recorded, so the
                // list holds frame changes rather than one entry per frame.
                if (sprite != null && (shown.Count == 0 || shown.Last() != sprite)) shown.Add(sprite);
            }

            // Used without a press; three frames cycle at 10 per second
            Assert.Equal(new[] { "select", "use", "completed" }, log);
            Assert.True(hud.activeSelf);
            Assert.Equal(3, shown.Distinct().Count());
            Assert.InRange(shown.Count, 6, 8);
            // Three distinct sprites, with the fourth change equal to the first, shows the frames
            // loop in order.
            Assert.Same(shown[0], shown[3]);
            video.EndVideo();
            Engine.Step();
            // After EndVideo the frames' textures are expected to be released.
            Assert.True(shown[0].texture == null);

            // Destroyed while selected (no trigger exit comes): the next object still selects and is used
            Object.Destroy(pickup.gameObject);
            Engine.Step();
            // A new TAP object within 1 m of the player's next position; it must still select even
            // though the destroyed pickup never sent a trigger exit.
            Useable(new GameObject("Lever"), UseageTypeName.TAP, 1, log).transform.position = new Vector3(0, 1, -9);
            player.transform.position = new Vector3(0, 1, -9);
            Engine.Step();
            press();
            Assert.Equal(new[] { "select", "use", "completed", "select", "use", "completed" }, log);
        }
    }
}
