/*
 * Drives level components through a scripted engine and checks what they produce. Each test starts
 * from NewScene or Eng.Reset and builds GameObjects. It often sets their fields while the object
 * is inactive, so Awake runs with those values. It then advances time with Eng.Step or Eng.Run and
 * asserts on the recorded events, the collected log text and the transforms. Heard, Note, Global
 * and Body are shared helpers: Heard records EventManager events, Note turns labels into an
 * ordered list of firings, and Global and Body assemble a scene's global object and a damageable
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Developer;
using Assets.Scripts.Behaviours.Editing;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.Environment;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Interaction;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.Interaction.Logic;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Pools;
using Assets.Scripts.Behaviours.Pools.Types;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Serializable.TeamDamage;
using Assets.Scripts.Serializable.Utilities;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Debug = UnityEngine.Debug;
using Eng = UnityEngine.Engine;

namespace Tests {
    public class LevelTests {

        /// <summary>
        /// Records every event EventManager delivers to it, in arrival order, so a test can assert
        /// on both the count and the payload.
        /// </summary>
        private class Heard<T> : EventListener<T> where T : GameEvent {
            public readonly List<T> Got = new List<T>();
            public void HandleEvent(T evt) { Got.Add(evt); }
        }

        /// <summary>
        /// Resets the scene and returns a list that collects the text of every message logged after
        /// this call; stack traces and log types are dropped, so assertions match on text alone.
        /// </summary>
        private static List<string> NewScene() {
            Scene.New();
            var logs = new List<string>();
            UnityEngine.Application.logMessageReceived += (text, stack, type) => logs.Add(text);
            return logs;
        }

        /// <summary>
        /// Creates an object that holds only the action, so a test can call Trigger on it directly
        /// without any trigger wiring.
        /// </summary>
        private static T Act<T>(string name) where T : InteractionEvent {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// Each invocation appends the label to the shared list, so a list such as awake, enable,
        /// start, enable records both which events fired and their order.
        /// </summary>
        private static UnityEvent Note(List<string> fired, string what) {
            var e = new UnityEvent(); e.AddListener(() => fired.Add(what)); return e;
        }

        // A scene's global object, loaded as a whole (inspector fields set before Awake)
        private static void Global(GameObject cam) {
            var global = new GameObject("Global");
            // Kept inactive until both components are configured; reactivating the object at the
            // end is what runs their Awake.
            global.SetActive(false);
            global.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.SPELLS } };
            var req = global.AddComponent<GlobalRequirements>();
            req.checkForErrors = false; req.mainCamera = cam;
            global.SetActive(true);
        }

        /// <summary>
        /// Builds a 10-health entity with a box collider and hit box that defends only the given
        /// team. It stays inactive while configured so Awake sees maxHealth and the team.
        /// </summary>
        private static Entity Body(string name, EntityTeam team) {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            go.AddComponent<EntityHitBox>();
            var e = go.AddComponent<Entity>();
            e.maxHealth = 10; e.deffensiveTeams = new[] { team };
            go.SetActive(true);
            return e;
        }

        [Fact]
        public void PlayerLoaderSpawnsAnAnnouncedPlayerAndStraySoundsGoUnderTheGlobalParent() {
            var logs = NewScene();
            Assert.True(GlobalParent.GetGlobalParent() == null);
            Assert.Contains(logs, l => l.StartsWith("Global Parent was not yet loaded"));
            var root = new GameObject("Global Parent").AddComponent<GlobalParent>().transform;
            Global(Scene.MainCamera());
            var heard = new Heard<PlayerLoaded>();
            EventManager.RegisterListener(heard);

            var prefab = new GameObject("Player");
            prefab.AddComponent<PlayerLoadedEventCaller>();
            Resources.Register("LevelTests/Player", prefab);
            var spawn = new GameObject("Spawn");
            // Inactive so the prefab field is set before PlayerLoader's Awake.
            spawn.SetActive(false);
            spawn.transform.position = new Vector3(4, 0, 2);
            spawn.AddComponent<PlayerLoader>().prefab = prefab;
            spawn.SetActive(true);
            // One step is enough for the loader to spawn the clone and for the clone's caller to
            // raise exactly one PlayerLoaded event.
            Eng.Step();

            GameObject player = Assert.Single(heard.Got).Player;
            // The "(Clone)" suffix shows the event carries the instantiated copy, not the prefab;
            // it sits at the spawn point and is also what GlobalRequirements exposes as Player.
            Assert.Equal("Player(Clone)", player.name);
            Assert.Equal(new Vector3(4, 0, 2), player.transform.position);
            Assert.Same(player, GlobalRequirements.Instance.Player);

            // a 3D sound bound to the player plays from a surrogate kept under the global parent
            var sound = Act<PlayAudioAction>("Footstep");
            sound.clip = new AudioClip("step", 1);
            sound.settings = new AProps { Volume = 1 };
            sound.optionalPositionBind = player;
            // With a surrogate, the sound plays on a separate object rather than on the player.
            sound.useBindSurrogate = true;
            sound.Trigger();

            // The surrogate lives under an "Audio Surrogates" sub-parent created beneath the
            // Global Parent root. The test expects it at the player's position, holding the clip
            // and playing.
            Transform surrogates = GlobalParent.GetSubParent("Audio Surrogates");
            Assert.Same(root, surrogates.parent);
            Transform surrogate = surrogates.GetChild(0);
            Assert.Equal(player.transform.position, surrogate.position);
            var source = surrogate.GetComponent<AudioSource>();
            Assert.Equal("step", source.clip.name);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void DeveloperCheatsStayOffUnderTheShippedConfigButPlayerKeysAndPauseKeyWork() {
            NewScene();
            Global(Scene.MainCamera());
            var lockEvents = new Heard<DeveloperLockTargetEvent>();
            EventManager.RegisterListener(lockEvents);
            new GameObject("Dummy").tag = "DEVELOPER_TARGET_LOCK";
            var fired = new List<string>();

            var dev = new GameObject("Dev");
            var walk = dev.AddComponent<AudioSource>();
            var fly = dev.AddComponent<DeveloperFly>();
            fly.disable = new Behaviour[] { walk };
            var locker = dev.AddComponent<DeveloperLockTarget>();
            var devKey = dev.AddComponent<KeyTrigger>();
            devKey.key = KeyCode.Alpha1;
            devKey.events = Note(fired, "dev");
            var playerKey = dev.AddComponent<KeyTrigger>();
            playerKey.key = KeyCode.Alpha2;
            playerKey.enableForPlayers = true;
            playerKey.events = Note(fired, "player");
            // PauseOnKey is reached by name through reflection, and its key field is set the same
            // way.
            Type pauseType = typeof(GlobalParent).Assembly.GetType("Assets.Scripts.Behaviours.Application.PauseOnKey");
            pauseType.GetField("key").SetValue(dev.AddComponent(pauseType), KeyCode.L);
            // The break count is read before stepping, so only breaks caused by the held L key are
            // counted.
            int breaks = Debug.BreakCount;

            // A first step with no input lets every component run its start-up and settle its
            // enabled state before any key is held.
            Eng.Step();
            Input.SetButton("Fly", true);
            Input.SetAxis("Vertical", 1);
            // Holds Keypad2 and the dev, player and pause keys at once, together with the Fly
            // button and forward axis; two steps follow.
            foreach (var key in new[] { KeyCode.Keypad2, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.L }) Input.SetKey(key, true);
            Eng.Step();
            Eng.Step();

            // Because fly never engages, its disable list leaves walk enabled and the object stays
            // at the origin. The tagged dummy produces no lock event, and only "player" is fired.
            // The test expects two breaks over the two steps with L held.
            Assert.False(fly.enabled || locker.enabled || devKey.enabled);
            Assert.False(fly.flying);
            Assert.True(walk.enabled);
            Assert.Equal(Vector3.zero, dev.transform.position);
            Assert.Empty(lockEvents.Got);
            Assert.Equal(new[] { "player" }, fired);
            Assert.Equal(breaks + 2, Debug.BreakCount);
        }

        [Fact]
        public void ColliderTriggersFireForMaskedLayersOrMatchingEntitiesUpToTheLimitUntilRestored() {
            NewScene();
            var zone = new GameObject("Zone");
            zone.AddComponent<BoxCollider>().isTrigger = true;
            var trigger = zone.AddComponent<ColliderTrigger>();
            trigger.triggers = 1 << 8;
            trigger.eventSettings = new TriggerSettings { forcedEvent = new UnityEvent(), maxTriggers = 1, resetTriggers = true, restoreTriggerTime = 1 };
            int forced = 0;
            trigger.eventSettings.forcedEvent.AddListener(() => forced++);
            var hits = new List<GameObject>();
            trigger.unityActions.AddListener(hits.Add);
            var gate = zone.AddComponent<EntityColliderTrigger>();
            gate.filter = new EntityFilter { teams = new[] { EntityTeam.PLAYER } };
            var entityHits = new List<GameObject>();
            gate.eventsGameObject.AddListener(entityHits.Add);

            // Starts each visitor at (10,10,10), outside the zone. The kinematic Rigidbody is what
            // lets a moved collider raise trigger contacts with the zone.
            GameObject Visitor(GameObject v, int layer) {
                v.layer = layer;
                v.transform.position = Vector3.one * 10;
                v.AddComponent<Rigidbody>().isKinematic = true;
                return v;
            }
            // One visit is a move into the zone at the origin for 0.1 s and back out for 0.1 s,
            // giving one enter and one exit.
            void Visit(GameObject v) {
                v.transform.position = Vector3.zero;
                Eng.Run(0.1f);
                v.transform.position = Vector3.one * 10;
                Eng.Run(0.1f);
            }
            var stone = new GameObject("Stone");
            stone.AddComponent<SphereCollider>();
            Visitor(stone, 0);
            var enemy = Visitor(Body("Enemy", EntityTeam.AI_ENEMY).gameObject, 0);
            var hero = Visitor(Body("Hero", EntityTeam.PLAYER).gameObject, 0);

            // Enemy fails the team filter and the stone is no entity, so only the hero reaches
            // entityHits. All three are on layer 0, so the masked trigger stays silent.
            Visit(enemy);
            Visit(stone);
            Visit(hero);
            Assert.Equal(new[] { hero }, entityHits);
            Assert.Empty(hits);
            // On layer 8, the first visit uses the single charge and the second finds none left,
            // so hits holds one hero. By then forcedEvent has fired twice.
            hero.layer = 8;
            Visit(hero);
            Visit(hero);
            Assert.Equal(new[] { hero }, hits);
            Assert.Equal(2, forced);

            // Running 1 s reaches restoreTriggerTime, so the next layer-8 visit adds a second hit.
            // The entity gate has now counted all four hero visits.
            Eng.Run(1f);
            Visit(hero);
            Assert.Equal(2, hits.Count);
            Assert.Equal(4, entityHits.Count);
        }

        [Fact]
        public void LifecycleAndGroundTriggersFireWhenTheirStateChanges() {
            NewScene();
            var fired = new List<string>();
            var obj = new GameObject("Door");
            obj.SetActive(false);
            var start = obj.AddComponent<StartAction>();
            start.onAwake = Note(fired, "awake");
            start.onStart = Note(fired, "start");
            var enable = obj.AddComponent<OnEnableTrigger>();
            enable.onEnable = Note(fired, "enable");
            obj.SetActive(true);
            Eng.Step();
            obj.SetActive(false);
            obj.SetActive(true);
            Eng.Step();
            Assert.Equal(new[] { "awake", "enable", "start", "enable" }, fired);

            fired.Clear();
            Scene.Floor(Vector3.zero, new Vector3(10, 1, 10));
            var body = new GameObject("Body");
            body.transform.position = new Vector3(0, 1.5f, 0);
            // A ray tester with radius 0.5 starts just above the floor, and GroundStateChanged
            // reports on it.
            var ray = body.AddComponent<RayMidairTester>();
            ray.layerMask = ~0;
            ray.characterRadius = 0.5f;
            var ground = body.AddComponent<GroundStateChanged>();
            ground.groundedEvents = Note(fired, "grounded");
            ground.airedEvents = Note(fired, "aired");
            // The first 0.1 s raises nothing, so the starting state is not reported. Lifting to y
            // = 10 raises "aired", and returning raises "grounded".
            Eng.Run(0.1f);
            body.transform.position = new Vector3(0, 10, 0);
            Eng.Run(0.1f);
            body.transform.position = new Vector3(0, 1.5f, 0);
            Eng.Run(0.1f);
            Assert.Equal(new[] { "aired", "grounded" }, fired);
        }

        [Fact]
        public void ParticlesDoneAndDistanceTriggersFireOnTheirChange() {
            var logs = NewScene();
            var fired = new List<string>();
            var smoke = new GameObject("Smoke");
            var particles = smoke.AddComponent<ParticleSystem>();
            particles.playOnAwake = false;
            particles.loop = false;
            particles.duration = particles.startLifetime = 0.5f;
            var done = smoke.AddComponent<ParticleSystemDoneTrigger>();
            done.events = Note(fired, "done");
            done.StartWaiting();
            Eng.Run(0.5f);
            particles.Play();
            Eng.Run(0.7f);
            Assert.Empty(fired);
            Eng.Run(0.5f);
            Assert.Equal(new[] { "done" }, fired);

            fired.Clear();
            var cam = Scene.MainCamera();
            var tree = new GameObject("Tree");
            tree.SetActive(false);
            // Inactive while updateTime and the slots are set, so the first distance check uses
            // them.
            var lod = tree.AddComponent<LevelOfDetailTrigger>();
            lod.updateTime = 1;
            lod.slots = new[] {
                new LODSlot { maxDistance = 20, onEnter = Note(fired, "near") },
                new LODSlot { minDistance = 20, maxDistance = 100, onEnter = Note(fired, "far") }
            };
            tree.SetActive(true);
            Eng.Run(0.5f);
            // At distance 50 the camera lies in the 20 to 100 slot, so "far" follows "near" within
            // one 1 s update.
            cam.transform.position = new Vector3(0, 0, 50);
            Eng.Run(1f);
            Assert.Equal(new[] { "near", "far" }, fired);
            // At 500 no slot covers the distance, so the trigger logs "No slots found!" instead of
            // firing.
            cam.transform.position = new Vector3(0, 0, 500);
            Eng.Run(1f);
            Assert.Contains("No slots found!", logs);
        }

        [Fact]
        public void CountLogicPassesByItsResetModeAndLoopLogicRepeats() {
            // Only a reset is needed here, because no logs or scene objects beyond the logic
            // components are used.
            Eng.Reset();
            var fired = new List<string>();
            int Count(ResetMode mode) {
                fired.Clear();
                var logic = new GameObject("Count").AddComponent<CountLogic>();
                logic.countToSend = 2; logic.mode = mode; logic.events = Note(fired, "sent");
                for (int i = 0; i < 6; i++) logic.Trigger();
                return fired.Count;
            }
            Assert.Equal(1, Count(ResetMode.NEVER_SEND_AGAIN));
            Assert.Equal(3, Count(ResetMode.RESET_TO_ZERO));
            Assert.Equal(5, Count(ResetMode.SEND_EVERY_TIME));

            int Loop(LoopCount type) {
                fired.Clear();
                var logic = new GameObject("Loop").AddComponent<LoopLogic>();
                logic.countType = type; logic.events = Note(fired, "sent");
                // minCount equals maxCount, so RANDOM has only one outcome (2), while SET repeats
                // setCount (3) times from a single Trigger.
                logic.setCount = 3; logic.minCount = 2; logic.maxCount = 2;
                logic.Trigger();
                return fired.Count;
            }
            Assert.Equal(3, Loop(LoopCount.SET));
            Assert.Equal(2, Loop(LoopCount.RANDOM));
        }

        [Fact]
        public void ActionsHealDestroyToggleMoveSwapMeshAndLog() {
            var logs = NewScene();
            Entity body = Body("Body", EntityTeam.PLAYER);
            var healed = new Heard<Healed>();
            // The listener is registered against this body, so it hears Healed events raised for
            // that entity.
            EventManager.RegisterListener(healed, body);
            // Lets the body finish its start-up before it takes damage.
            Eng.Step();
            // Six damage leaves 4 of 10. The heal of 10 is reported as 6, because the result is
            // capped at the 10 maximum.
            body.DirectDamage(new StrikeInfo(null, new EntityFilter(), 6, Vector3.zero, Vector3.forward, null));
            var heal = Act<AddHealth>("Potion");
            heal.amount = 10;
            heal.Trigger(body.gameObject);
            Healed heal10 = Assert.Single(healed.Got);
            Assert.Equal(6, heal10.Amount);
            Assert.Equal(10, heal10.ResultHealth);

            var crate = Act<DestroyAction>("Crate");
            crate.Trigger();
            var toggle = Act<ToggleActiveAction>("Toggle");
            // The toggle's first Trigger deactivates its own object.
            toggle.Trigger();
            Assert.False(toggle.gameObject.activeSelf);
            toggle.eventSettings.maxTriggers = 1;
            toggle.Trigger(); // cancelled while inactive, keeps its charge
            Assert.False(toggle.gameObject.activeSelf);
            toggle.eventSettings.cancelWhenDisabled = false;
            toggle.Trigger();
            Assert.True(toggle.gameObject.activeSelf);
            Eng.Step();
            // The crate is checked only after a step, because Unity destroys objects at the end of
            // the frame.
            Assert.True(crate == null);

            var hall = new GameObject("Hall").transform;
            var exit = new GameObject("Exit").transform;
            exit.position = new Vector3(5, 1, 0);
            var teleport = Act<TeleportAction>("Portal");
            teleport.location = exit;
            // The inheritor reparents the traveller under the hall as it moves it to the exit.
            teleport.inheritor = new TransformInheritor { parent = hall };
            var traveller = new GameObject("Traveller");
            teleport.Target = traveller;
            teleport.Trigger();
            Assert.Equal(exit.position, traveller.transform.position);
            Assert.Same(hall, traveller.transform.parent);

            var box = Act<SetRandomPositionAction>("Box");
            box.transform.position = new Vector3(100, 0, 0);
            box.size = new Vector3(2, 2, 2);
            for (int i = 0; i < 20; i++) {
                box.SetRandomPosition(traveller);
                // The hall sits at the origin, so the local position equals the world position.
                // Size 2 around x = 100 bounds each axis offset to within ±1.
                Vector3 p = traveller.transform.localPosition - box.transform.position;
                Assert.True(Mathf.Abs(p.x) <= 1 && Mathf.Abs(p.y) <= 1 && Mathf.Abs(p.z) <= 1);
            }
            var pebble = new GameObject("Pebble").transform;
            pebble.parent = exit;
            // The pebble's parent sits at (5,1,0), yet it still lands inside the box. The test
            // checks its world distance against 2, which is above the corner distance of √3 ≈
            // 1.73.
            box.SetRandomPosition(pebble);
            Assert.True(Vector3.Distance(box.transform.position, pebble.position) < 2);

            var rock = Act<SetRandomMesh>("Rock");
            var mesh = new Mesh { name = "Boulder" };
            rock.meshes = new[] { mesh };
            // With one mesh the choice is fixed. The test adds no MeshFilter, so the action
            // supplies the one it writes to.
            rock.Trigger();
            Assert.Same(mesh, rock.GetComponent<MeshFilter>().sharedMesh);

            var log = Act<DebugLogAction>("Log");
            log.message = "lever pulled";
            log.Trigger();
            // A string argument replaces the configured message for that call only.
            log.Trigger("override");
            Assert.Contains("lever pulled", logs);
            Assert.Contains("override", logs);
            int breaks = Debug.BreakCount;
            Act<DebugBreakAction>("Break").Trigger();
            Assert.Equal(breaks + 1, Debug.BreakCount);
        }

        [Fact]
        public void StrikeReactionsFlashTipAndSprayThenRecover() {
            NewScene();
            var strike = new StrikeInfo(null, new EntityFilter(), 1, Vector3.zero, Vector3.right, null);
            var flash = Act<FlashMaterials>("Barrel");
            var renderer = flash.gameObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
            flash.colorGoal = Color.red;
            flash.shaderColorName = "_Color";
            // The curve rises from 0 to 1 at 0.5 s and falls back to 0 at 1 s, so the colour peaks
            // mid-flash and ends at its start.
            flash.colorOverTime = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            var shake = Act<Shake>("Bush");
            var gibs = new GameObject("Gibs");
            var spray = gibs.AddComponent<ParticleSystem>();
            var gib = gibs.AddComponent<GibAction>();
            spray.loop = false;
            spray.duration = .5f; // a burst, paused at Awake, comes 3 s later
            Eng.Run(3f);
            // The spray must still be idle before GibAction starts it.
            Assert.False(spray.isPlaying);

            flash.Trigger();
            shake.Trigger(strike);
            gib.Trigger(strike);
            // Right after the strike, the bush is tilted 50° to one decimal place. Gibs face along
            // the strike direction, and the spray starts.
            Assert.Equal(50f, Quaternion.Angle(shake.transform.rotation, Quaternion.identity), 1);
            Assert.True(Vector3.Distance(Vector3.right, gibs.transform.forward) < 1e-3f);
            Assert.True(spray.isPlaying);
            // At 0.5 s the flash is at its curve peak, so the material reads almost pure red. The
            // spray holds five particles by then.
            Eng.Run(0.5f);
            Assert.Equal(5, spray.particleCount);
            Color mid = renderer.sharedMaterial.color;
            Assert.True(mid.r > 0.9f && mid.g < 0.1f);

            // At 1.5 s in total the flash has ended at white and the shake has settled back to
            // identity.
            Eng.Run(1f);
            Assert.Equal(Color.white, renderer.sharedMaterial.color);
            Assert.Equal(0f, Quaternion.Angle(shake.transform.rotation, Quaternion.identity));
            shake.Trigger(strike); Eng.Run(2f);
            Assert.Equal(0f, Quaternion.Angle(shake.transform.rotation, Quaternion.identity));
            shake.Trigger(strike); Eng.Step(); shake.Trigger(strike); Eng.Run(2f); // struck again while shaking
            Assert.Equal(0f, Quaternion.Angle(shake.transform.rotation, Quaternion.identity));
        }

        [Fact]
        public void SpawnPooledObjectPlacesAPooledEntityAndTellsItsSpawnTrigger() {
            NewScene();
            var prefab = new GameObject("Crate");
            prefab.AddComponent<Entity>().maxHealth = 3;
            var inner = new GameObject("OnSpawn");
            inner.transform.parent = prefab.transform;
            var spawnedTrigger = inner.AddComponent<ObjectSpawnedTrigger>();
            Resources.Register("LevelTests/Crate", prefab);
            var pool = new GameObject("Crates").AddComponent<EntityPool>();
            pool.prefab = prefab;
            // poolSize is a non-public instance field declared on the ObjectPool<Entity> base. It
            // is set through reflection before the first step.
            typeof(ObjectPool<Entity>).GetField("poolSize", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool, 2);

            var spawner = Act<SpawnPooledObject>("Spawner");
            spawner.transform.position = new Vector3(3, 0, 1);
            spawner.transform.rotation = Quaternion.Euler(0, 90, 0);
            spawner.centralPool = pool;
            var spawned = new List<GameObject>();
            spawner.spawnEvents.AddListener(spawned.Add);
            Eng.Step();

            var cause = new GameObject("Lever");
            spawner.Trigger(cause);

            GameObject crate = Assert.Single(spawned);
            Assert.Equal("Crate(Clone)", crate.name);
            Assert.True(crate.activeInHierarchy);
            Assert.Equal(new Vector3(3, 0, 1), crate.transform.position);
            // The crate takes the spawner's 90° yaw, checked to two decimal places.
            Assert.Equal(0f, Quaternion.Angle(spawner.transform.rotation, crate.transform.rotation), 2);
            var causes = new List<GameObject>();
            crate.GetComponentInChildren<ObjectSpawnedTrigger>().events.AddListener(causes.Add);
            // Deactivating the crate makes it available to the pool again.
            crate.SetActive(false);
            Eng.Run(1f);
            spawner.Trigger(cause);
            spawner.Trigger(cause);
            // Three spawns from a pool of two come through. The listener sits only on the first
            // crate, so hearing the lever shows that crate was spawned again.
            Assert.Equal(3, spawned.Count);
            Assert.Contains(cause, causes);
        }

        [Fact]
        public void AmbientMotionSpinsBobsFacesTheCameraAndRidesPlatforms() {
            NewScene();
            var cam = Scene.MainCamera(new Vector3(10, 5, 0));
            var coin = new GameObject("Coin");
            var bob = coin.AddComponent<BobSpin>();
            // Without a random start or seed, the coin's spin and bob start at zero, so the
            // results after 1 s are exact.
            bob.randomStart = bob.randomSineSeed = false;
            bob.spinSpeed = 90;
            var sails = new GameObject("Sails").AddComponent<BobSpin>();
            sails.randomStart = sails.bob = false;
            sails.spinAxis = Axis.X;
            sails.spinSpeed = 60;
            var sign = new GameObject("Sign");
            sign.AddComponent<Billboard>();
            var statue = new GameObject("Statue");
            statue.transform.eulerAngles = new Vector3(10, 0, 0);
            var angle = statue.AddComponent<SetAngleOnPlay>();
            angle.y = true;
            angle.angle = new Vector3(0, 45, 0);
            Eng.Run(1f);

            // A spin of 90°/s gives 90° after 1 s. The bob height is expected at 1 − cos 1 ≈ 0.46,
            // checked to one decimal place.
            Assert.Equal(90f, coin.transform.eulerAngles.y, 0);
            Assert.Equal(1 - Mathf.Cos(1), coin.transform.position.y, 1);
            // With the camera at (10,5,0), the sign faces +x; the height difference does not tilt
            // it.
            Assert.True(Vector3.Distance(Vector3.right, sign.transform.forward) < 1e-3f);
            cam.transform.position = new Vector3(0, 5, 10);
            Eng.Run(1f);
            Assert.True(Vector3.Distance(Vector3.forward, sign.transform.forward) < 1e-3f);
            // The sails spin about X at 60°/s, so over the 2 s run in total their up axis is 120°
            // from world up.
            Assert.Equal(120f, Vector3.Angle(Vector3.up, sails.transform.up), 0);
            // Only y is set to 45; the x tilt of 10 stays.
            Assert.Equal(10f, statue.transform.eulerAngles.x, 1);
            Assert.Equal(45f, statue.transform.eulerAngles.y, 1);

            var world = new GameObject("World").transform;
            var lift = new GameObject("Lift");
            lift.AddComponent<BoxCollider>().isTrigger = true;
            var ride = lift.AddComponent<MoveWithPlatform>();
            ride.platformParent = lift.transform;
            ride.tags = new[] { "Player" };
            var rider = new GameObject("Rider") { tag = "Player" };
            rider.transform.parent = world;
            rider.AddComponent<SphereCollider>();
            rider.AddComponent<Rigidbody>().isKinematic = true;
            Eng.Run(0.1f);
            // A rider with the "Player" tag touching the lift's trigger is parented to the lift,
            // so it moves with the lift without a step.
            Assert.Same(lift.transform, rider.transform.parent);
            lift.transform.position = new Vector3(0, 3, 0);
            Assert.Equal(3f, rider.transform.position.y, 3);
            rider.transform.position = new Vector3(20, 0, 0);
            Eng.Run(0.1f);
            // Once the rider leaves the trigger, it goes back under the world parent it had
            // before.
            Assert.Same(world, rider.transform.parent);
        }

        [Fact]
        public void TextureSlidesAndLightFlickersSwitchesOffAndBackOn() {
            NewScene();
            var river = new GameObject("River");
            river.transform.localScale = new Vector3(4, 2, 1);
            var water = river.AddComponent<MeshRenderer>();
            var slider = river.AddComponent<TextureSlider>();
            slider.scaleTiling = new Vector2(1, 0.5f);
            slider.offsetSpeed = new Vector2(0.5f, 0);
            slider.propertyName = "_FoamTex";
            Eng.Run(1f);
            // The tiling (1, 0.5) times the object's scale (4, 2) gives (4, 1) on _FoamTex. The
            // main texture keeps (1, 1), and 0.5/s over 1 s shifts the offset to 0.5.
            Assert.Equal(new Vector2(4, 1), water.material.GetTextureScale("_FoamTex"));
            Assert.Equal(Vector2.one, water.material.mainTextureScale);
            Assert.Equal(0.5f, water.material.GetTextureOffset("_FoamTex").x, 1);

            var torch = new GameObject("Torch");
            var light = torch.AddComponent<Light>();
            var flare = torch.AddComponent<LensFlare>();
            var controller = torch.AddComponent<LightController>();
            controller.shouldFlicker = true;
            controller.flareMultiplier = 2;
            var seen = new HashSet<float>();
            Eng.Run(2f);
            // Over thirty steps each intensity stays within min and max. The flare follows at
            // twice the intensity, and more than five distinct values must appear.
            for (int i = 0; i < 30; i++) {
                Eng.Step();
                Assert.InRange(light.intensity, controller.min, controller.max);
                Assert.Equal(light.intensity * 2, flare.brightness, 4);
                seen.Add(light.intensity);
            }
            Assert.True(seen.Count > 5);

            controller.SwitchOff();
            // Three seconds after SwitchOff, the torch is inactive and dark. TurnFullOn
            // reactivates it within a step at no less than min.
            Eng.Run(3f);
            Assert.False(torch.activeSelf);
            Assert.Equal(0f, light.intensity);
            controller.TurnFullOn();
            Eng.Step();
            Assert.True(torch.activeSelf);
            Assert.True(light.intensity >= controller.min);

            // This controller has no flicker set, so after SwitchOn it settles at a steady
            // intensity of 1.
            var lamp = new GameObject("Street Lamp").AddComponent<LightController>();
            lamp.SwitchOn();
            Eng.Run(2.5f);
            Assert.Equal(1f, lamp.GetComponent<Light>().intensity); // steady, not flickering
        }

        [Fact]
        public void MeshMergerAndGroundEditingAids() {
            var logs = NewScene();
            var rocks = new GameObject("Rocks");
            rocks.SetActive(false);
            rocks.AddComponent<MeshMerger>();
            MeshRenderer Rock(string name, float scaleX) {
                var rock = new GameObject(name);
                rock.transform.parent = rocks.transform;
                rock.transform.localScale = new Vector3(scaleX, 1, 1);
                rock.AddComponent<MeshFilter>().sharedMesh = new Mesh {
                    vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
                    triangles = new[] { 0, 1, 2 }
                };
                return rock.AddComponent<MeshRenderer>();
            }
            // A and C merge, each a single triangle. B's negative x scale keeps it out of the
            // merge: it stays enabled and is named in a warning.
            MeshRenderer good = Rock("A", 1), mirrored = Rock("B", -1), other = Rock("C", 1);
            rocks.SetActive(true);
            Eng.Step();

            var merged = rocks.GetComponent<SkinnedMeshRenderer>();
            // The two merged triangles use indices 0 to 5, with C's three vertices offset by 3.
            // The first of them, vertex 3, is weighted to bone 1, which is C.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, merged.sharedMesh.triangles[..6]);
            Assert.Same(other.transform, merged.bones[1]);
            Assert.Equal(1, merged.sharedMesh.boneWeights[3].boneIndex0);
            Assert.False(good.enabled || other.enabled);
            Assert.True(mirrored.enabled);
            Assert.Contains(logs, l => l.StartsWith("Scale on B is negative"));

            Scene.Floor(Vector3.zero, new Vector3(10, 1, 10));
            var ramp = new GameObject("Ramp");
            ramp.transform.position = new Vector3(20, 0, 0);
            ramp.transform.rotation = Quaternion.Euler(0, 0, 30);
            ramp.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            var post = new GameObject("Post");
            post.transform.position = new Vector3(0, 3, 0);
            post.AddComponent<BoxCollider>();
            var snap = post.AddComponent<SnapToGround>();
            snap.height = 0.25f;
            snap.castFromHeight = 1;
            // ForceUpdate places the post at once, without a step. With height 0.25 it is expected
            // at y = 0.75.
            snap.ForceUpdate();
            Assert.Equal(0.75f, post.transform.position.y, 3);

            var bush = new GameObject("Bush");
            // The bush stands above the ramp, which is tilted 30° about z, so after ForceUpdate
            // its up axis must match the ramp's up.
            bush.transform.position = new Vector3(20, 3, 0);
            var tilt = bush.AddComponent<EditorTiltToGround>();
            tilt.layerMask = ~0;
            tilt.ForceUpdate();
            Assert.True(Vector3.Distance(ramp.transform.up, bush.transform.up) < 1e-3f);
        }
    }
}
