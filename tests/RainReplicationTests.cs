/*
 * Runs RAIN AI actions, motors and navigators, the serpent summoned at the level bound, and the
 * network replication of spells and damage, by building scenes in code and advancing them with
 * Engine.Step and Engine.Run. Each test calls World() first, which resets the scene and lays the
 * ground. Objects are mostly built inactive and activated only once their fields are set, so their
 * start-up code sees the configured values. Results are read back from the AI's working memory,
 * from transforms, and from lists filled by event listeners. The helpers Hero, SerpentPrefab,
 * NetworkedPlayer and Golem build the objects the tests act on.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Player.Network;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using UiImage = Assets.Scripts.Behaviours.UI.Framework.Image;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.Entities.Network;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Behaviours.Environment;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.GameplayScripting.AI.Serpent;
using Assets.Scripts.Other.Utilities.HorseTag;
using Assets.Scripts.Serializable.TeamDamage;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.RainMotors;
using Assets.Scripts.Other.RainNavigators;
using Assets.Scripts.RainActions;
using RAIN.Core;
using EntityRig = RAIN.Entities.EntityRig;
using RAIN.Representation;
using UnityEngine;
using Xunit;

namespace Tests {
    public class RainReplicationTests {
        /// <summary>
        /// Scene.New resets the engine and adds the EventManager. The ground box is centred at y
        /// -0.5 and is 1 high, so its top is at y 0. Objects placed at y 0.5 with a half-unit
        /// radius therefore rest on it.
        /// </summary>
        private static void World() {
            Scene.New();
            Scene.Floor(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), name: "Ground");
        }

        // The hero stands 12 m ahead of the troll; its model carries the EntityRig the AI perceives.
        private static GameObject Hero(Vector3 at) {
            var hero = new GameObject("Hero");
            hero.transform.position = at;
            // Layer 8 is named "Player" by the troll test, and CanHitTarget's raycast culls by
            // that name. The capsule gives the ray a collider to hit.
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
            // GetChild(0) is the "Model" child that Hero creates, which is the object the AI will
            // perceive.
            GameObject model = Hero(new Vector3(0, 1, 12)).transform.GetChild(0).gameObject;

            var troll = new GameObject("Troll");
            // The troll stays inactive until its AI rig, motor, navigator and memory are
            // configured, and is activated only after that.
            troll.SetActive(false);
            troll.AddComponent<CharacterController>();
            troll.AddComponent<CharacterMover>();
            var eyes = new GameObject("Eyes");
            eyes.transform.parent = troll.transform;
            // The eyes sit 1.5 up and 0.8 ahead of the troll's origin. They are stored in memory
            // under "eyes" and serve as the raycast origin for CanHitTarget.
            eyes.transform.localPosition = new Vector3(0, 1.5f, 0.8f);
            var alert = troll.AddComponent<AlertAiAction>();
            var trigger = troll.AddComponent<RAINTrigger>();
            trigger.eventKey = "attack";
            var attacked = new List<GameObject>();
            trigger.unityActions.AddListener(attacked.Add);
            AI ai = troll.AddComponent<AIRig>().AI;
            // At Speed 3 the troll covers about 3 m per second of simulated time.
            ai.Motor = new SteeringMotorMover { Speed = 3, RotationSpeed = 360 };
            ai.Navigator = new CachedNavigator { distanceToReCalculate = 1 };
            ai.WorkingMemory.SetItem("eyes", eyes);
            troll.SetActive(true);
            // One step lets the freshly activated components start before any action runs.
            Engine.Step();

            // Nothing alerted it; an alert is read once a frame only
            var alerted = new AiAlerted { targetVariable = new Expression("target") };
            // Start binds the action to this AI. On success it writes the alerting target into the
            // memory variable named by the "target" expression.
            alerted.Start(ai);
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.FAILURE, alerted.Execute(ai));
            alert.Alert(model.transform.parent.gameObject);
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.FAILURE, alerted.Execute(ai));
            Engine.Step();
            Assert.Equal(RAIN.Action.RAINAction.ActionResult.SUCCESS, alerted.Execute(ai));
            Assert.Same(model, ai.WorkingMemory.GetItem<GameObject>("target"));

            // In these expressions a bare name reads a memory variable ("target", "eyes"), while
            // quoted text is a literal string. So the layer name is "Player" and the result is
            // written to the memory slot "canHit". "true" and "3" are constants.
            var canHit = new CanHitTarget {
                target = new Expression("target"), useRaycast = new Expression("true"), raycastFrom = new Expression("eyes"),
                raycastLayerCullName = new Expression("\"Player\""), useRange = new Expression("true"), range = new Expression("3"),
                outputVariable = new Expression("\"canHit\"")
            };
            canHit.Start(ai);
            canHit.Execute(ai);
            // The troll is at the origin and the hero at z 12, so the 12 m gap exceeds the range
            // of 3 and the check is false.
            Assert.False(ai.WorkingMemory.GetItem<bool>("canHit"));

            // The tree's move node: walk to the target until it can be hit
            ai.Motor.MoveTarget.ObjectTarget = model;
            // The loop caps the walk at 600 frames and stops on the first frame the check passes.
            // This mirrors a move node that ends once the target can be hit.
            for (int i = 0; i < 600 && !ai.WorkingMemory.GetItem<bool>("canHit"); i++) {
                Engine.Step();
                canHit.Execute(ai);
            }
            Assert.True(ai.WorkingMemory.GetItem<bool>("canHit"));
            // The z window of 8 to 11 leaves the troll a few metres short of the hero at z 12. The
            // x window of ±0.5 shows it walked in a straight line down the z axis.
            Assert.InRange(troll.transform.position.z, 8f, 11f);
            Assert.InRange(troll.transform.position.x, -0.5f, 0.5f);

            // optionalObject reads "target", so the model is what the listeners receive.
            var call = new CallUnityEvents { eventKey = new Expression("\"attack\""), optionalObject = new Expression("target") };
            call.Start(ai);
            call.Execute(ai);
            Assert.Equal(new[] { model }, attacked);

            // Sent to where it stands, it stays there
            Vector3 stop = troll.transform.position;
            // Setting a vector target replaces the object target. Half a second later the troll
            // must not have drifted more than 5 cm from the spot it was sent to.
            ai.Motor.MoveTarget.VectorTarget = stop;
            Engine.Run(0.5f);
            Assert.InRange(Vector3.Distance(stop, troll.transform.position), 0, 0.05f);

            // A wall between them blocks the line of sight
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f);
            // The wall is centred halfway between the eyes and the model, and at 4 by 4 it spans
            // the ray between them. The check runs with no step in between, so the raycast already
            // sees the new collider.
            wall.transform.position = (eyes.transform.position + model.transform.position) / 2;
            canHit.Execute(ai);
            Assert.False(ai.WorkingMemory.GetItem<bool>("canHit"));
        }

        [Fact]
        public void CachedNavigatorWaypointsAFirstTargetNearTheOrigin() {
            World();
            var goat = new GameObject("Goat");
            goat.transform.position = new Vector3(6, 0.5f, 6);
            AI ai = goat.AddComponent<AIRig>().AI;
            ai.Motor = new SteeringMotor { Speed = 3, RotationSpeed = 360 };
            ai.Navigator = new CachedNavigator { distanceToReCalculate = 2 };
            ai.Motor.MoveTarget.VectorTarget = new Vector3(1, 0.5f, 0.5f);
            Engine.Run(4);
            // The message reports where the goat ended up if it fell short.
            Assert.True(ai.Motor.IsAtMoveTarget, "goat at " + goat.transform.position);
        }

        [Fact]
        public void LookAtTargetTurnsTheHeadToTheTargetAndMecanimTriggerSetsTheTrigger() {
            World();
            var prey = new GameObject("Prey");
            // The prey is straight ahead of the npc along +z, at the same height as the head (10,
            // 1.5, 10). A head turned to it must therefore face Vector3.forward.
            prey.transform.position = new Vector3(10, 1.5f, 20);
            var npc = new GameObject("Npc");
            npc.SetActive(false);
            npc.transform.position = new Vector3(10, 0, 10);
            var head = new GameObject("Head").transform;
            head.parent = npc.transform;
            head.localPosition = new Vector3(0, 1.5f, 0);
            // The head is assigned before activation, so the look manager starts with it.
            npc.AddComponent<LookManager>().headPosition = head;
            var animator = npc.AddComponent<Animator>();
            AI ai = npc.AddComponent<AIRig>().AI;
            npc.SetActive(true);
            ai.WorkingMemory.SetItem("prey", prey);
            ai.WorkingMemory.SetItem("self", npc);

            // internal to the game: RAIN finds its actions by reflection
            var look = (RAIN.Action.RAINAction)System.Activator.CreateInstance(typeof(CanHitTarget).Assembly.GetType("Assets.Scripts.RainActions.LookAtTarget"));
            look.GetType().GetField("target").SetValue(look, new Expression("prey"));
            look.Start(ai);
            for (int i = 0; i < 60; i++) {
                // The look action never finishes on its own; it reports RUNNING on every one of
                // the 60 frames.
                Assert.Equal(RAIN.Action.RAINAction.ActionResult.RUNNING, look.Execute(ai));
                Engine.Step();
            }
            Assert.True(Vector3.Angle(head.forward, Vector3.forward) < 1, "head looks along " + head.forward);

            // "'Roar'" is a literal parameter name. "self" reads the npc from memory, and the npc
            // carries the Animator checked below.
            var trigger = new MecanimTrigger { parameterName = new Expression("'Roar'"), animatorGameObject = new Expression("self") };
            trigger.Start(ai);
            trigger.Execute(ai);
            Assert.True(animator.GetBool("Roar"));
        }

        [Fact]
        public void HopMotorTurnsToItsTargetAndHopsOntoIt() {
            World();
            var prey = new GameObject("Prey");
            prey.transform.position = new Vector3(5, 0.5f, 8);

            var frog = new GameObject("Frog");
            frog.SetActive(false);
            frog.layer = 9;
            // The sphere of radius 0.5 centred at y 0.5 rests on the ground's top at y 0.
            frog.transform.position = new Vector3(0, 0.5f, 0);
            frog.AddComponent<SphereCollider>().radius = 0.5f;
            frog.AddComponent<Rigidbody>();
            var midair = frog.AddComponent<RayMidairTester>();
            midair.characterRadius = 0.3f;
            midair.raycastDistance = 0.3f;
            // Mask 1 selects only the Default layer. The midair ray therefore hits the ground and
            // not the frog itself, which is on layer 9.
            midair.layerMask = 1;
            AI ai = frog.AddComponent<AIRig>().AI;
            // useTargetPrediction is off, so the hop aims at the prey's current position.
            ai.Motor = new HopMotor { turnSpeed = 180, facingAngleToJump = 5, targetName = "prey", landingCooldown = 0.2f, useTargetPrediction = false };
            ai.WorkingMemory.SetItem("prey", prey);
            ai.Motor.MoveTarget.ObjectTarget = prey;
            frog.SetActive(true);

            // It turns on the spot, then one hop lands it on the prey
            float top = 0;
            // The loop runs until the frog has risen above 1.5 and come back down to 0.55 or
            // lower, or until 180 frames pass.
            for (int i = 0; i < 180 && (top < 1.5f || frog.transform.position.y > 0.55f); i++) {
                Engine.Step();
                top = Mathf.Max(top, frog.transform.position.y);
            }
            Assert.True(top > 1.5f);
            // The prey is at (5, 8) from the start, so the facing yaw is atan2(5, 8), about 32.0
            // degrees. The assertion compares to 0 decimals.
            Assert.Equal(32f, frog.transform.eulerAngles.y, 0);
            Assert.InRange(Vector3.Distance(frog.transform.position, prey.transform.position), 0, 1f);

            // With the named target gone from memory it hops to its move target
            ai.WorkingMemory.SetItem<GameObject>("prey", null);
            var spot = new Vector3(5, 0.5f, 4);
            ai.Motor.MoveTarget.VectorTarget = spot;
            for (int i = 0; i < 180 && Vector3.Distance(frog.transform.position, spot) > 1f; i++) Engine.Step();
            Assert.InRange(Vector3.Distance(frog.transform.position, spot), 0, 1f);
        }

        // The serpent prefab: a head moved by the AI's SerpentMotor, an animated jaw, and a bone following the head.
        private static GameObject SerpentPrefab() {
            var serpent = new GameObject("Serpent");
            // The prefab stays inactive and acts only as a template. The test later excludes it
            // when it looks for the spawned serpent.
            serpent.SetActive(false);
            serpent.AddComponent<AIRig>().AI.Motor = new SerpentMotor { turnSpeed = 2, minDistance = 1 };
            var jaw = new GameObject("Jaw");
            jaw.transform.parent = serpent.transform;
            jaw.AddComponent<Animator>();
            var bone = new GameObject("Bone");
            bone.transform.parent = serpent.transform;
            bone.transform.localPosition = new Vector3(0, 0, -2);
            var nodes = serpent.AddComponent<SerpentNodeManager>();
            nodes.nodes = new[] { bone.AddComponent<SerpentNode>() };
            nodes.initialTarget = serpent.transform;
            // The curve is 0 at both ends, so the nodes get no sideways wave and the bone simply
            // trails the head.
            nodes.amplitudeOverLength = AnimationCurve.Linear(0, 0, 1, 0);
            return serpent;
        }

        [Fact]
        public void LeavingTheLevelSummonsTheSerpentThatEatsAndKillsThePlayer() {
            World();
            var cam = Scene.MainCamera();
            var orbit = cam.AddComponent<CameraOrbit>();
            var app = new GameObject("App");
            app.SetActive(false);
            app.AddComponent<GlobalParent>();
            app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.OTHER } };
            var global = app.AddComponent<GlobalRequirements>();
            global.mainCamera = cam;
            global.checkForErrors = false;
            app.SetActive(true);

            var player = new GameObject("Player");
            player.SetActive(false);
            // The "Player" tag is what the level bound's detectTags matches.
            player.tag = "Player";
            player.transform.position = new Vector3(0, 1, 0);
            player.AddComponent<CharacterController>();
            var entity = player.AddComponent<Entity>();
            entity.maxHealth = 100;
            entity.deffensiveTeams = new[] { EntityTeam.PLAYER };
            bool killed = false;
            entity.events.killedEvents.AddListener(info => killed = true);
            var mesh = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
            mesh.transform.parent = player.transform;
            var eat = player.AddComponent<SerpentEat>();
            eat.serpentPrefab = SerpentPrefab();
            eat.distanceBehind = -15;
            eat.speed = 8;
            eat.cameraDistanceMultiplier = 3;
            eat.cameraDistanceSpeedMultipler = 0.5f;
            eat.eatClip = new AudioClip("Gulp", 1);
            eat.clipGroup = AudioGroupName.OTHER;
            eat.damageType = DamageType.GetDefaultType();
            player.SetActive(true);
            global.Player = player;

            var bound = new GameObject("Level Bound");
            bound.transform.position = new Vector3(0, 1, 30);
            var box = bound.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The trigger box is 100 wide and 2 deep, centred at z 30. It spans the whole ground's
            // width across the player's path.
            box.size = new Vector3(100, 10, 2);
            bound.AddComponent<LevelBound>().detectTags = new[] { HorseTagEnum.Player };
            // One step lets the player, the bound and the application objects start before the
            // player moves.
            Engine.Step();

            // The player walks off the level's edge
            player.transform.position = new Vector3(0, 1, 30);
            Engine.Step();
            // Single requires exactly one AIRig besides the prefab's, namely the spawned serpent.
            GameObject serpent = Object.FindObjectsOfType<AIRig>().Single(r => r.gameObject != eat.serpentPrefab).gameObject;
            AI ai = serpent.GetComponent<AIRig>().AI;
            Assert.True(serpent.activeInHierarchy);
            Assert.InRange(Vector3.Distance(new Vector3(0, 1, 15), serpent.transform.position), 0, 0.2f);
            Assert.Equal("EAT_PLAYER", ai.WorkingMemory.GetItem<string>("mode"));
            Assert.Same(player, ai.WorkingMemory.GetItem<GameObject>("eat_target"));
            Assert.True(serpent.GetComponentInChildren<Animator>().GetBool("Open"));
            Assert.Equal(15f, orbit.targetDistance);

            // Its tree chases the eat target; only the first hit summons it
            ai.Motor.MoveTarget.ObjectTarget = player;
            Vector3 bone = serpent.GetComponentInChildren<SerpentNode>().transform.position;
            Engine.Run(1);
            // At an eat speed of 8, one second from z 15 brings the head to about z 23, within the
            // 22.5 to 23.5 window. The bone, which started 2 m behind the head, must have followed
            // it more than 7 m.
            Assert.InRange(serpent.transform.position.z, 22.5f, 23.5f);
            Assert.True(serpent.GetComponentInChildren<SerpentNode>().transform.position.z > bone.z + 7);
            Vector3 at = serpent.transform.position;
            EventManager.Trigger(new LevelBoundHit(player.GetComponent<Collider>()));
            // The second bound hit leaves the serpent exactly where it was, so no new serpent is
            // placed.
            Assert.Equal(at, serpent.transform.position);

            // It goes on past the player, until sent back to the start
            Engine.Run(1);
            // Another second at 8 m per second takes the head from about z 23 to about 31, past
            // the player at z 30.
            Assert.True(serpent.transform.position.z > 30);
            ai.Motor.MoveTo(new Vector3(0, 1, 0));
            Engine.Run(1);
            // After a second of moving towards the origin, the head must face back towards
            // negative z.
            Assert.True(serpent.transform.forward.z < 0, "serpent heads " + serpent.transform.forward);

            // When the tree has it eaten: a gulp, the player vanishes, then dies
            ai.WorkingMemory.SetItem("eaten", true);
            Engine.Step();
            // One step after "eaten" is set, a source playing the gulp clip must exist.
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip == eat.eatClip && a.isPlaying);
            Engine.Run(0.5f);
            Assert.False(mesh.enabled);
            Assert.False(killed);
            // The kill event fires only after the body is hidden. Together with the 0.5 s above,
            // this is 3 s after "eaten" was set.
            Engine.Run(2.5f);
            Assert.True(killed);
        }

        // One player prefab as the network spawns it: this machine's (owner 0) or another's copy of it (same uid).
        private static GameObject NetworkedPlayer(string name, Vector3 at, int ownerID) {
            var player = new GameObject(name);
            player.SetActive(false);
            player.transform.position = at;
            var tno = player.AddComponent<TNObject>();
            // Both copies share uid 7, so they count as one network object. ownerID tells this
            // machine's copy from the other's.
            tno.uid = 7;
            tno.ownerID = ownerID;
            player.AddComponent<PlayerLoadedEventCaller>();
            player.AddComponent<PhysicalEffects>();
            player.AddComponent<Magic>().offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
            player.AddComponent<MagicGUI>().iconPrefab = new GameObject("Icon").AddComponent<UiImage>().gameObject;
            player.AddComponent<SpellLoaderNetwork>();
            player.AddComponent<SpellLoader>();
            player.AddComponent<MagicUserInput>().castPosition = player.transform;
            player.AddComponent<MagicSelectUserInputNetwork>();
            player.AddComponent<MagicCastUserInputNetwork>();
            player.SetActive(true);
            return player;
        }

        [Fact]
        public void SavedSpellsSelectionAndCastsOfThePlayerReplicateToItsRemoteCopy() {
            World();
            Scene.FreshSave();
            GameObject shot = Scene.RegisterProjectile();
            // The services are built inactive so SpellDefinitions can be added before activation.
            var global = Scene.SpellServices(Scene.MainCamera(shake: true), activate: false);
            global.checkForErrors = false;
            global.gameObject.AddComponent<SpellDefinitions>().elementFiles = new[] { Resources.Load<ElementDefinition>("Magic/Elements/Projectile") };
            global.gameObject.SetActive(true);
            PlayerSave.WriteAcquiredElement("Projectile", true);
            var projectile = new Element(SpellDefinitions.LoadDefinition("Projectile"));
            // Slots 0 and 1 both hold a single projectile element, so either slot casts a
            // projectile.
            PlayerSave.WriteSpell(0, new[] { projectile });
            PlayerSave.WriteSpell(1, new[] { projectile });

            // Only this machine's player reads the save and the input; the copy gets the spells over the network
            GameObject mine = NetworkedPlayer("Mine", Vector3.zero, 0);
            GameObject theirs = NetworkedPlayer("Theirs", new Vector3(5, 0, 0), 2);
            Engine.Step();
            // The copy, which reads neither save nor input, has reached slot 0 after one step.
            Assert.Equal(0, theirs.GetComponent<MagicControl>().GetCurrentSpellNum());

            Input.SetKey(KeyCode.Alpha2, true);
            Engine.Step();
            Assert.Equal(1, mine.GetComponent<MagicControl>().GetCurrentSpellNum());
            Assert.Equal(1, theirs.GetComponent<MagicControl>().GetCurrentSpellNum());
            // Only the owner's copy answers a join: the owner keeps its spells and slot
            TNManager.SimulatePlayerJoin("Third");
            Assert.Equal(1, mine.GetComponent<MagicControl>().GetCurrentSpellNum());

            // A press casts on both; the copy holds until the release arrives
            Input.SetButton("Cast Spell", true);
            Engine.Step();
            var shots = Object.FindObjectsOfType(Scene.ProjectileController).Cast<Component>()
                .Where(c => c.gameObject.activeSelf && c.gameObject != shot).Select(c => c.transform.position.x).ToList();
            Assert.Equal(2, shots.Count);
            // The copy stands at x 5 and casts from its own transform, so one shot beyond x 4
            // shows the copy cast too.
            Assert.Contains(shots, x => x > 4);
        }

        private static List<int> Golem(string name, int ownerID) {
            var golem = new GameObject(name);
            golem.SetActive(false);
            var tno = golem.AddComponent<TNObject>();
            tno.uid = 9;
            tno.ownerID = ownerID;
            var entity = golem.AddComponent<Entity>();
            entity.maxHealth = 100;
            entity.invincibilityAfterStruck = 0;
            entity.deffensiveTeams = new[] { EntityTeam.AI_ENEMY };
            var damage = new List<int>();
            // The returned list records each damage amount this copy's entity takes.
            entity.events.damagedEvents.AddListener(info => damage.Add(info.Damage));
            golem.AddComponent<AuthoritativeEntitySyncNetwork>();
            golem.SetActive(true);
            return damage;
        }

        [Fact]
        public void DamageTheHostDealsIsDealtToTheRemoteCopyOnlyWhenConnected() {
            World();
            List<int> hosted = Golem("Golem", 0), copy = Golem("Golem copy", 2);
            // The filter targets AI_ENEMY, which matches the golems' defensive team. Each strike
            // deals 10.
            var strike = new StrikeInfo(null, new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } }, 10, Vector3.zero, Vector3.forward, DamageType.GetDefaultType());
            Engine.Step();
            // isMine picks the golem with ownerID 0, the one whose damage list is "hosted".
            Entity golem = Object.FindObjectsOfType<Entity>().Single(e => e.GetComponent<TNObject>().isMine);

            // Single player: nobody to tell
            golem.Damage(strike);
            Assert.Equal(new[] { 10 }, hosted);
            Assert.Empty(copy);

            // A local server is started and joined. After one step the host's next strike is sent
            // to the copy as well.
            TNServerInstance.Start(5127, 5129, null, 15526);
            TNManager.Connect("127.0.0.1", 5127);
            Engine.Step();
            golem.Damage(strike);
            Assert.Equal(new[] { 10, 10 }, hosted);
            Assert.Equal(new[] { 10 }, copy);
        }
    }
}
