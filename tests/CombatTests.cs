/*
 * Checks how entities take damage, heal and die, how damage type filters work, how the melee
 * system strikes and what its weapon effects do, plus the player's damage HUD and death, ragdoll
 * punts, fracturing crates and throwing. Entities come from Scene.Entity with a health value and a
 * team. They are struck through an EntityHitBox, Damage or DirectDamage, and watched through the
 * Recorder listener or the entity's UnityEvents. The melee checks share a scene from MeleeScene.
 * There WeaponLoader mounts a sword prefab on a shoulder pivot, the code swings that pivot by
 * hand, and Animate enters animator states in place of a controller.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Melee;
using Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.CharacterUtils.UI;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Death;
using Assets.Scripts.Behaviours.Environment;
using Assets.Scripts.Behaviours.Environment.Fracture;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Serializable.Properties;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Engine = UnityEngine.Engine;
using Xunit;

namespace Tests {
    public class CombatTests {

        /// <summary>
        /// Collects every event it is given in arrival order. Health reads ResultHealth from the
        /// latest Damaged, or -1 before any, so "not hit yet" can be told apart from 0.
        /// </summary>
        private class Recorder : EventListener<Damaged>, EventListener<Killed>, EventListener<Healed>, EventListener<MeleeAttack> {
            public readonly List<GameEvent> events = new List<GameEvent>();
            public void HandleEvent(MeleeAttack evt) { events.Add(evt); }
            public void HandleEvent(Damaged evt) { events.Add(evt); }
            public void HandleEvent(Killed evt) { events.Add(evt); }
            public void HandleEvent(Healed evt) { events.Add(evt); }
            public int Health { get { var d = events.OfType<Damaged>().LastOrDefault(); return d == null ? -1 : d.ResultHealth; } }
        }

        static GameObject Child(string name, GameObject parent, Vector3 local = default(Vector3)) {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>
        /// Registers for Damaged, Killed and Healed on the entity only; MeleeAttack is registered
        /// separately where it is needed.
        /// </summary>
        static Recorder Listen(Entity entity) {
            var rec = new Recorder();
            EventManager.RegisterListener<Damaged>(rec, entity);
            EventManager.RegisterListener<Killed>(rec, entity);
            EventManager.RegisterListener<Healed>(rec, entity);
            return rec;
        }

        /// <summary>
        /// Creates a DamageType asset with the given sub types. The filter checks show that
        /// selecting a type also matches its sub types.
        /// </summary>
        static DamageType Type(string name, params DamageType[] subTypes) {
            var t = ScriptableObject.CreateInstance<DamageType>();
            t.name = name;
            t.subTypes = subTypes;
            return t;
        }

        /// <summary>
        /// A strike with no cause, its point at the origin and its direction forward. The tests
        /// expect a hit-box strike to land only when the entity's team is listed in teams.
        /// </summary>
        static StrikeInfo Strike(int damage, DamageType type, params EntityTeam[] teams) {
            return new StrikeInfo(null, new EntityFilter { teams = teams }, damage, Vector3.zero, Vector3.forward, type);
        }

        /// <summary>
        /// An enemy with 10 health that ignores fire. Health goes from 10 to 7 on the first
        /// matching strike and ignores a repeat during invincibility. After .6 s it still ignores
        /// fire, then drops to 3 on 4 ice. Healing returns only 7, up to the cap of 10, and at 0 it
        /// dies exactly once.
        /// </summary>
        [Fact]
        public void HitBoxStrikesDamageMatchingTeamThenInvincibleHealCappedAndKill() {
            Scene.New();
            var enemy = new GameObject("Enemy");
            var entity = Scene.Entity(enemy, 10, EntityTeam.AI_ENEMY);
            var fire = Type("Fire");
            entity.damageFilter.selectedTypes = new[] { fire }; // ALLOW_ALL_BUT_SELECTED
            var hitBox = Child("HitBox", enemy);
            hitBox.AddComponent<SphereCollider>();
            var box = hitBox.AddComponent<EntityHitBox>();
            var rec = Listen(entity);
            var unityDamaged = new List<StrikeInfo>();
            var unityKilled = new List<StrikeInfo>();
            // The UnityEvent listeners receive the same StrikeInfo instance that the hit box was
            // given.
            entity.events.damagedEvents.AddListener(unityDamaged.Add);
            entity.events.killedEvents.AddListener(unityKilled.Add);
            Engine.Step();

            box.Strike(Strike(3, null, EntityTeam.PLAYER)); // wrong team
            Assert.Empty(rec.events);
            var hit = Strike(3, null, EntityTeam.AI_ENEMY);
            box.Strike(hit);
            Assert.Equal(7, rec.Health);
            Assert.Same(hit, unityDamaged.Single());
            box.Strike(Strike(3, null, EntityTeam.AI_ENEMY)); // still invincible
            Assert.Single(rec.events);

            Engine.Run(.6f);
            box.Strike(Strike(3, fire, EntityTeam.AI_ENEMY)); // filtered type
            Assert.Single(rec.events);
            box.Strike(Strike(4, Type("Ice"), EntityTeam.AI_ENEMY));
            Assert.Equal(3, rec.Health);

            entity.Heal(20);
            var healed = rec.events.OfType<Healed>().Single();
            Assert.Equal(7, healed.Amount);
            Assert.Equal(10, healed.ResultHealth);

            Engine.Run(.6f);
            entity.DirectDamage(Strike(10, null));
            Assert.Equal(0, rec.Health);
            Assert.IsType<Killed>(rec.events.Last());
            Assert.Single(unityKilled);
            entity.DirectDamage(Strike(10, null)); // struck again once dead
            Assert.Single(rec.events.OfType<Killed>());
            Assert.Single(unityKilled);

            entity.Activate(); // from the pool, struck, then pooled and reused within the window
            entity.DirectDamage(Strike(1, null));
            entity.Deactivate();
            entity.Activate();
            Engine.Run(.6f);
            entity.DirectDamage(Strike(2, null));
            // 8 is 10 minus 2, so the second Activate restored full health and the earlier 1 point
            // did not carry over.
            Assert.Equal(8, rec.Health);

            for (int load = 0; load < 2; load++) { // the same networked entity after a scene reload and rejoin
                Scene.New();
                // Each pass starts a local TNet server, connects over loopback and joins channel
                // 1, then creates an Entity whose TNObject uid is 7.
                TNServerInstance.Start(5127, 5129, null, 15526);
                TNManager.Connect("127.0.0.1", 5127);
                Engine.Step();
                TNManager.JoinChannel(1);
                var networked = new GameObject("Networked");
                networked.AddComponent<TNObject>().uid = 7;
                entity = networked.AddComponent<Entity>();
                Engine.Step();
            }
            // A reference written to a stream and read back must resolve to the entity from the
            // latest load.
            var stream = new MemoryStream();
            entity.SerializeReference(new BinaryWriter(stream));
            stream.Position = 0;
            Assert.Same(entity, Entity.DeSerializeReference(new BinaryReader(stream)));
        }

        /// <summary>
        /// ONLY_ALLOW_SELECTED with Elemental selected and defaultTypeMatches false drops untyped
        /// and Slash strikes, while fire passes as a sub type of Elemental (100 to 95). invincible
        /// then blocks the event entirely, and constantHealth raises the event while health stays
        /// at 95.
        /// </summary>
        [Fact]
        public void DamageTypeFilterModesSubTypesAndInvincibleFlags() {
            Scene.New();
            var entity = Scene.Entity(new GameObject("Golem"), 100);
            // With no invincibility window, consecutive strikes are judged only by the filter and
            // the flags.
            entity.invincibilityAfterStruck = 0f;
            var fire = Type("Fire");
            entity.damageFilter.mode = FilterMode.ONLY_ALLOW_SELECTED;
            entity.damageFilter.selectedTypes = new[] { Type("Elemental", fire) };
            entity.damageFilter.defaultTypeMatches = false;
            var rec = Listen(entity);
            Engine.Step();

            entity.DirectDamage(Strike(5, null));
            entity.DirectDamage(Strike(5, Type("Slash")));
            Assert.Empty(rec.events);
            entity.DirectDamage(Strike(5, fire)); // a sub type of the selected one
            Assert.Equal(95, rec.Health);

            Engine.Step();
            entity.invincible = true;
            entity.DirectDamage(Strike(5, fire));
            Assert.Single(rec.events);
            entity.constantHealth = true; // event without loss
            entity.DirectDamage(Strike(5, fire));
            Assert.Equal(2, rec.events.Count);
            Assert.Equal(95, rec.Health);

            // With both flags off and untyped damage now matching, KillSelf must end in Killed.
            entity.invincible = entity.constantHealth = false;
            entity.damageFilter.defaultTypeMatches = true;
            entity.KillSelf();
            Assert.IsType<Killed>(rec.events.Last());
        }
    
        // ---- melee scene: a hero whose WeaponLoader mounts a sword prefab on a shoulder pivot ----

        private class Melee {
            /// <summary>
            /// Handles to the melee scene. attacks records the hero's MeleeAttack events, enemyHits
            /// holds the enemy's damage, and otherHits holds that of the ally and the statue.
            /// </summary>
            public GameObject hero, camera, sword, enemy;
            public Transform pivot;
            public Animator heroAnimator;
            public AudioClip clip;
            public Recorder attacks = new Recorder();
            public List<StrikeInfo> enemyHits = new List<StrikeInfo>(), otherHits = new List<StrikeInfo>();

            /// <summary>
            /// Turns the pivot from fromYaw to toYaw in 20 equal parts and steps once per pose, 21
            /// steps in all; for example, 80 to -80 moves 8° per step.
            /// </summary>
            public void Swing(float fromYaw, float toYaw) {
                for (int i = 0; i <= 20; i++) {
                    pivot.localRotation = Quaternion.Euler(0, Mathf.Lerp(fromYaw, toYaw, i / 20f), 0);
                    Engine.Step();
                }
            }
        }

        /// <summary>
        /// Each attack allows 2 s to continue the combo and drops queued input after 1 s. Its slash
        /// is scaled to 2, and its character and weapon actions are named after name and name plus
        /// Weapon.
        /// </summary>
        static MeleeAttackProperties Attack(string name) {
            return new MeleeAttackProperties {
                timeToContinueCombo = 2, enqueuedActionTimeout = 1, infiniteWeaponFollow = true, cameraImpulseMultiplier = 1,
                slashScale = new Vector3(2, 2, 2), character = Scene.Action(name), weapon = Scene.Action(name + "Weapon")
            };
        }

        /// <summary>
        /// A target with a .3 radius hit box, 100 health and no invincibility, which records its
        /// hits into the given list.
        /// </summary>
        static Entity Target(string name, Vector3 at, EntityTeam team, List<StrikeInfo> hits) {
            var go = new GameObject(name);
            go.transform.position = at;
            go.AddComponent<SphereCollider>().radius = .3f;
            go.AddComponent<EntityHitBox>();
            var entity = Scene.Entity(go, 100, team);
            entity.invincibilityAfterStruck = 0;
            entity.events.damagedEvents.AddListener(hits.Add);
            return entity;
        }

        /// <summary>
        /// App is built inactive so AudioClipManager and GlobalRequirements, with the main camera
        /// assigned, are set up before activation.
        /// </summary>
        static Melee MeleeScene() {
            Scene.New();
            var m = new Melee();
            m.camera = Scene.MainCamera(new Vector3(0, 1.5f, -3), shake: true);
            var app = new GameObject("App");
            app.SetActive(false);
            app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.CHARACTER_ACTIONS } };
            GlobalRequirements.Instance = app.AddComponent<GlobalRequirements>();
            GlobalRequirements.Instance.mainCamera = m.camera;
            app.SetActive(true);

            // the sword prefab: blade with three cast nodes, a slash sprite sheet, strike sound and sparks
            var sword = new GameObject("Sword");
            // FollowTransform at speed 1000 keeps the sword on its mount. The weapon does 4 damage
            // to AI_ENEMY only, and its three cast nodes at .5, 1 and 1.5 along z sweep with
            // radius .1 over all layers.
            sword.AddComponent<ActionExecutor>();
            var follow = sword.AddComponent<FollowTransform>();
            follow.positionSpeed = follow.rotationSpeed = 1000;
            var weapon = sword.AddComponent<MeleeWeapon>();
            weapon.damage = 4;
            weapon.offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
            var nodes = Child("Nodes", sword);
            for (int i = 1; i <= 3; i++) {
                var node = Child("Node" + i, nodes, new Vector3(0, 0, .5f * i));
            }
            var collider = sword.GetComponent<MeleeCollider>();
            collider.raycasterParent = nodes.transform;
            collider.castRadius = .1f;
            collider.layerMask = -1;
            sword.AddComponent<MeleeDamage>();
            var blade = Child("Blade", sword);
            blade.AddComponent<MeshRenderer>();
            var slash = Child("Slash", sword);
            slash.AddComponent<MeshRenderer>();
            // The slash sprite sheet is advanced by script at 30 frames per second.
            var tiles = slash.AddComponent<AnimateTiledTexture>();
            tiles.scriptControl = true;
            tiles.framesPerSecond = 30;
            sword.AddComponent<WeaponPartGetter>().slashEffectObject = slash.transform;
            var audio = sword.AddComponent<RandomAudioClipPlayer>();
            audio.enable = true;
            audio.group = AudioGroupName.CHARACTER_ACTIONS;
            audio.clips = new[] { m.clip = new AudioClip("Clang", 1f) };
            sword.AddComponent<MeleeAudio>();
            var sparks = new GameObject("Sparks");
            sparks.AddComponent<ParticleSystem>().loop = false;
            // Sparks and the sword are registered as resources. Sparks are pooled two at a time,
            // and the sword hides 2 s after use.
            Resources.Register("Test/Sparks", sparks);
            var particles = sword.AddComponent<MeleeParticles>();
            particles.prefab = sparks;
            particles.poolSize = 2;
            sword.AddComponent<MeleeSummoner>().secondsTillHide = 2;
            Resources.Register("Test/Sword", sword);

            // Hero is built inactive, so MeleeSystem and WeaponLoader have their attacks, mount
            // point and prefab on activation. weaponObject is read only after SetActive(true).
            m.hero = new GameObject("Hero");
            m.hero.SetActive(false);
            // The shoulder pivot sits at local (0, 1, 0), level with the targets at y 1.
            m.pivot = Child("Shoulder", m.hero, Vector3.up).transform;
            Scene.Entity(m.hero, 10, EntityTeam.PLAYER);
            m.hero.AddComponent<WaterTester>();
            m.heroAnimator = m.hero.AddComponent<Animator>();
            var effects = m.hero.AddComponent<MeleeEffects>();
            effects.cameraImpulseAmplitude = 1;
            effects.cameraImpulseSpeed = 5;
            var system = m.hero.AddComponent<MeleeSystem>();
            system.attacks = new[] { Attack("Slash1"), Attack("Slash2") };
            system.jumpAttack = Attack("JumpSlash");
            system.jumpAttackAirTime = 3;
            var loader = m.hero.AddComponent<WeaponLoader>();
            loader.weaponPrefab = sword;
            loader.mountPoint = m.pivot;
            m.hero.AddComponent<MeleeWeaponUserInput>().button = "Melee";
            m.hero.SetActive(true);
            m.sword = system.weaponObject.gameObject;
            EventManager.RegisterListener<MeleeAttack>(m.attacks, m.hero);

            // Enemy is 1 straight ahead of the pivot. Ally (team PLAYER) and Statue (tagged
            // NEVER_STRIKE) are each about 1.17 away, one to either side. All three are within the
            // 1.5 blade plus .1 cast radius plus .3 target radius, so only filtering keeps the
            // other two unhurt.
            m.enemy = Target("Enemy", new Vector3(0, 1, 1), EntityTeam.AI_ENEMY, m.enemyHits).gameObject;
            Target("Ally", new Vector3(1, 1, .6f), EntityTeam.PLAYER, m.otherHits);
            Target("Statue", new Vector3(-1, 1, .6f), EntityTeam.AI_ENEMY, m.otherHits).gameObject.tag = "NEVER_STRIKE";
            Engine.Step();
            return m;
        }

        // Stands in for the animator controller: the action's state is entered or left
        static void Animate(Animator animator, string state) {
            // Sets the state on layer 0 and steps once so behaviours react within the same call.
            animator.SetCurrentState(0, state);
            Engine.Step();
        }

        [Fact]
        public void MeleeButtonSwingsComboWhoseArcStrikesMatchingEntitiesOnce() {
            var m = MeleeScene();
            // Starting at yaw 80, the first swing sweeps from right to left across all three
            // targets.
            m.pivot.localRotation = Quaternion.Euler(0, 80, 0);
            Engine.Step();

            Input.SetButton("Melee", true);
            Engine.Step();
            Input.SetButton("Melee", false);
            Assert.True(m.heroAnimator.GetBool("Slash1"));
            Animate(m.heroAnimator, "Slash1");
            m.Swing(80, -80); // across ally, enemy and the NEVER_STRIKE statue
            // Exactly one enemy hit of 4 points, caused by the hero, with direction x < 0 from the
            // right-to-left sweep. The hero itself has been added to the weapon's
            // specificEntitiesNot.
            var hit = m.enemyHits.Single();
            Assert.Equal(4, hit.Damage);
            Assert.Same(m.hero, hit.Cause);
            Assert.True(hit.Direction.x < 0, "swept right to left: " + hit.Direction);
            Assert.Empty(m.otherHits);
            Assert.Contains(m.hero.GetComponent<Entity>(), m.sword.GetComponent<MeleeWeapon>().offensiveFilter.specificEntitiesNot);

            Input.SetButton("Melee", true); // combo: queued until the first swing ends
            Engine.Step();
            Input.SetButton("Melee", false);
            Animate(m.heroAnimator, "Idle");
            // Idle ends Slash1 and the queued press starts Slash2; the reverse sweep must add
            // exactly one more enemy hit.
            Assert.True(m.heroAnimator.GetBool("Slash2"));
            Animate(m.heroAnimator, "Slash2");
            m.Swing(-80, 80);
            Assert.Equal(2, m.enemyHits.Count);
            Animate(m.heroAnimator, "Idle");

            Engine.Run(3f); // long in the air: jump attack
            m.hero.GetComponent<MeleeSystem>().jumpAttack.startStrikeImmediately = false; // strikes .2 to .8 s into it
            Input.SetButton("Melee", true);
            Engine.Step();
            // MeleeAttack events print as their index and jump flag: the two ground combo attacks,
            // then the jump attack at index 0.
            Assert.Equal(new[] { "Index: 0 is jump: False", "Index: 1 is jump: False", "Index: 0 is jump: True" },
                m.attacks.events.Select(a => a.ToString()));
            Assert.True(m.heroAnimator.GetBool("JumpSlash"));

            Animate(m.heroAnimator, "JumpSlash");
            // Waiting .25 s puts the sweep inside the .2 to .8 s strike window, and the sweep adds
            // the third hit.
            Engine.Run(.25f);
            m.Swing(80, -80);
            Assert.Equal(3, m.enemyHits.Count);
        }
    
        [Fact]
        public void MeleeSwingPlaysSlashImpulseSoundSparksAndSummonsThenHidesSword() {
            var m = MeleeScene();
            var blade = m.sword.transform.Find("Blade").GetComponent<Renderer>();
            var slash = m.sword.transform.Find("Slash").gameObject;
            Assert.False(blade.enabled); // starts hidden
            Assert.False(slash.activeSelf);
            // cameraZ is recorded before the impulse; an amplitude of 1 must push the camera
            // forward by more than .9.
            float cameraZ = m.camera.transform.position.z;

            m.pivot.localRotation = Quaternion.Euler(0, 40, 0);
            Input.SetButton("Melee", true);
            Engine.Step();
            Input.SetButton("Melee", false);
            Assert.True(blade.enabled);
            Assert.True(slash.activeSelf);
            Assert.Equal(new Vector3(2, 2, 2), slash.transform.localScale);
            Assert.True(m.camera.transform.position.z > cameraZ + .9f, "camera pushed forward");

            // Ten steps sweep the pivot from 40° to -32° in 8° steps while recording the slash
            // texture offsets. Four distinct offsets cover the 2 by 2 sheet, and the slash is
            // hidden once it is done.
            var offsets = new HashSet<Vector2>();
            for (int i = 0; i < 10; i++) {
                offsets.Add(slash.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
                m.pivot.localRotation = Quaternion.Euler(0, 40 - 8 * i, 0);
                Engine.Step();
            }
            Assert.Equal(4, offsets.Count); // every tile of the 2x2 sheet
            Assert.False(slash.activeSelf);

            var hit = m.enemyHits.Single();
            // The strike plays the Clang clip on the sword's AudioSource and places the single
            // spark system at the hit point.
            var source = m.sword.GetComponent<AudioSource>();
            Assert.Same(m.clip, source.clip);
            Assert.True(source.isPlaying);
            var spark = Object.FindObjectsOfType<ParticleSystem>().Single();
            Assert.Equal(hit.Point, spark.transform.position);
            Assert.True(spark.isPlaying);

            // After secondsTillHide 2 the sword's Hide trigger is set while the blade is still
            // visible.
            Engine.Run(2f);
            Assert.True(m.sword.GetComponent<Animator>().IsTriggerSet("Hide"));
            Assert.True(blade.enabled);
            Engine.Run(1.1f); // no Hide state entered: gives up waiting
            Assert.False(blade.enabled);
        }
    
        [Fact]
        public void PlayerDamageShowsDirectionalIndicatorAndDeathWipesSave() {
            Scene.New();
            Scene.FreshSave();
            // A checkpoint is written first so that the death can be seen to clear it.
            PlayerSave.WriteCustom("checkpoint", 3);
            Scene.Global(Scene.MainCamera(), null);

            var hud = new GameObject("HUD");
            var indicators = hud.AddComponent<ShowDamageIndicators>();
            // Four HUD indicators, each fading linearly from alpha 1 to 0 over one second; 1.2 s
            // is enough for any of them to finish and hide.
            var fades = new[] { "Forward", "Back", "Left", "Right" }.Select(n => {
                var go = Child(n, hud);
                go.AddComponent<UnityEngine.UI.Image>();
                var fade = go.AddComponent<FadeOut>();
                fade.curve = AnimationCurve.Linear(0, 1, 1, 0);
                return fade;
            }).ToArray();
            indicators.forward = fades[0];
            indicators.back = fades[1];
            indicators.left = fades[2];
            indicators.right = fades[3];
            var deathScreen = new GameObject("Death Screen");
            deathScreen.SetActive(false);
            hud.AddComponent<DeathGUI>().deathGameObject = deathScreen;

            var player = new GameObject("Player");
            var entity = Scene.Entity(player, 10, EntityTeam.PLAYER);
            entity.invincibilityAfterStruck = 0;
            player.AddComponent<PlayerLoadedEventCaller>();
            var label = new GameObject("Health Label");
            label.AddComponent<TextMesh>();
            label.AddComponent<HealthDisplay>().entityGameObject = player;
            Engine.Run(1.2f); // indicators fade out
            Assert.All(fades, f => Assert.False(f.gameObject.activeSelf));

            // strike direction vs camera heading (+z): along it = from behind
            var directions = new[] { Vector3.back, Vector3.forward, Vector3.right, Vector3.left };
            // Index i pairs each strike direction with the indicator in the same slot: back with
            // Forward, forward with Back, right with Left and left with Right. Only that indicator
            // may show, at nearly full alpha, and it must be hidden 1.2 s later.
            for (int i = 0; i < 4; i++) {
                entity.Damage(new StrikeInfo(null, new EntityFilter { teams = new[] { EntityTeam.PLAYER } }, 1, Vector3.zero, directions[i], null));
                Engine.Step();
                Assert.Equal(new[] { i }, Enumerable.Range(0, 4).Where(k => fades[k].gameObject.activeSelf));
                Assert.InRange(fades[i].GetComponent<UnityEngine.UI.Image>().color.a, .9f, 1f);
                Engine.Run(1.2f);
                Assert.False(fades[i].gameObject.activeSelf);
            }
            // Four 1-point strikes leave 10 - 4 = 6 in the health label.
            Assert.Equal("6", label.GetComponent<TextMesh>().text);

            Assert.True(PlayerSave.HasCustom("checkpoint"));
            // 6 direct damage takes the last 6 health: the death screen is shown, the time scale
            // is near 0 and the checkpoint is removed.
            entity.DirectDamage(new StrikeInfo(null, new EntityFilter(), 6, Vector3.zero, Vector3.forward, null));
            Assert.True(deathScreen.activeSelf);
            Assert.True(Time.timeScale < 1e-6f);
            Assert.False(PlayerSave.HasCustom("checkpoint"));
        }
    
        [Fact]
        public void PuntedRagdollSlidesAlongStrikeThenSleepsAndWakesOnNextHit() {
            Scene.New();
            Scene.Floor(new Vector3(0, -.5f, 0), new Vector3(50, 1, 50));
            var ragdoll = new GameObject("Ragdoll");
            var entity = Scene.Entity(ragdoll, 100, EntityTeam.AI_ENEMY);
            entity.invincibilityAfterStruck = 0;
            // The torso sphere of radius .5, centered at .5, rests on the floor's top at 0. The
            // kinematic anchor is a second body that the punt must leave alone.
            var torso = Child("Torso", ragdoll, new Vector3(0, .5f, 0));
            torso.AddComponent<SphereCollider>().radius = .5f;
            var body = torso.AddComponent<Rigidbody>();
            var anchor = Child("Anchor", ragdoll, new Vector3(0, 3, 0));
            anchor.AddComponent<Rigidbody>().isKinematic = true;
            var motion = ragdoll.AddComponent<MotionPredictor>();
            motion.samplePeriod = .2f;
            motion.targetTransform = torso.transform;
            // Stillness is judged from the torso, sampled every .2 s, and the body sleeps after .8
            // s still.
            ragdoll.AddComponent<StopRagdollWhenStill>().sleepAfterStill = .8f;
            // The assertions expect the velocity to be set to the strike direction times 5:
            // forward gives (0, 0, 5) and left gives (-5, 0, 0).
            ragdoll.AddComponent<RagdollPunt>().strikeDirectionEffect = 5;
            Engine.Run(.5f);

            entity.DirectDamage(new StrikeInfo(null, new EntityFilter(), 1, Vector3.zero, Vector3.forward, null));
            Assert.Equal(new Vector3(0, 0, 5), body.velocity);
            Assert.Equal(Vector3.zero, anchor.GetComponent<Rigidbody>().velocity);
            Engine.Run(1f);
            Assert.True(torso.transform.position.z > .5f, "slid: " + torso.transform.position);
            Assert.False(body.isKinematic);
            // Two more seconds of stillness make the body kinematic.
            Engine.Run(2f);
            Assert.True(body.isKinematic, "asleep once still");

            // A new hit wakes the body and sets the new velocity.
            entity.DirectDamage(new StrikeInfo(null, new EntityFilter(), 1, Vector3.zero, Vector3.left, null));
            Assert.False(body.isKinematic);
            Assert.Equal(new Vector3(-5, 0, 0), body.velocity);
            Engine.Run(2f);
            entity.DirectDamage(new StrikeInfo(null, new EntityFilter(), 1, Vector3.zero, Vector3.up, null));
            Engine.Run(1.5f);
            Assert.Equal(.5f, torso.transform.position.y, 1); // landed, not asleep in mid-air
        }

        [Fact]
        public void KilledCrateFracturesIntoPooledShardsPushedFromImpactThatSinkAway() {
            Scene.New();
            var shards = new GameObject("Shards");
            var fractured = shards.AddComponent<FracturedObject>();
            // Two gravity-free shards at local z 0 and 3 are pushed by at most forceMax 1 out to
            // forceDistance 2. The pool holds one instance and hides it after 1 s.
            fractured.forceMax = 1;
            fractured.forceDistance = 2;
            foreach (float z in new[] { 0f, 3f }) {
                var shard = Child("Shard", shards, new Vector3(0, 0, z));
                shard.AddComponent<Rigidbody>().useGravity = false;
            }
            Resources.Register("Test/Shards", shards);
            var pool = new GameObject("Fracture Pool").AddComponent<FracturePool>();
            pool.prefab = shards;
            pool.poolSize = 1;
            pool.hideTime = 1;

            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(5, 0, 0);
            // A crate with 1 health at (5, 0, 0). Its hit box is on Model, and its killed event
            // triggers Fracture.
            var entity = Scene.Entity(crate, 1, EntityTeam.ENVIRONMENT);
            var model = Child("Model", crate);
            model.AddComponent<BoxCollider>();
            var hitBox = model.AddComponent<EntityHitBox>();
            var dust = Child("Dust", crate);
            var fracture = crate.AddComponent<Fracture>();
            fracture.normalObject = model;
            fracture.fracturePool = pool;
            fracture.particles = dust;
            entity.events.killedEvents.AddListener(fracture.Trigger);
            Engine.Step();
            Assert.False(dust.activeSelf);
            Assert.Empty(Object.FindObjectsOfType<Rigidbody>()); // pooled, inactive

            // The impact at (5, 0, -.5) going forward kills the crate: the model hides and the
            // dust moves to impact plus forward, (5, 0, .5).
            var impact = new Vector3(5, 0, -.5f);
            hitBox.Strike(new StrikeInfo(null, new EntityFilter { teams = new[] { EntityTeam.ENVIRONMENT } }, 1, impact, Vector3.forward, null));
            Assert.False(model.activeSelf);
            Assert.True(dust.activeSelf);
            Assert.Equal(impact + Vector3.forward, dust.transform.position);
            // Sorting by local z puts the near shard first, .5 from the impact, while the far one
            // is 3.5 away, beyond forceDistance 2.
            var pieces = Object.FindObjectsOfType<Rigidbody>().OrderBy(b => b.transform.localPosition.z).ToArray();
            Assert.Equal(2, pieces.Length);
            Assert.Equal(new Vector3(5, 0, 0), pieces[0].transform.parent.position);
            Assert.Equal(7.5f, pieces[0].velocity.z, 3); // near the impact: pushed along the strike
            Assert.Equal(0f, pieces[1].velocity.z, 3); // beyond forceDistance: untouched

            Engine.Run(2.2f); // hideTime, then sink for hideDuration
            Assert.False(pieces[0].transform.parent.gameObject.activeSelf);
            Assert.True(pieces[0].transform.position.y < -.9f);
        }

        [Fact]
        public void ThrowSelfLaunchesAlongThrowDirectionWithinForceRange() {
            Scene.New();
            var rock = new GameObject("Rock");
            rock.AddComponent<Rigidbody>().isKinematic = true;
            var thrower = rock.AddComponent<ThrowSelf>(); // coneRandomness left at its default 0
            thrower.throwForce = new MinMaxSlider(minValue: 5, maxValue: 10, minLimit: 0, maxLimit: 20);
            thrower.Throw();
            var body = rock.GetComponent<Rigidbody>();
            Assert.False(body.isKinematic);
            Assert.InRange(body.velocity.magnitude, 5f, 10f);
            Assert.InRange(Vector3.Angle(Vector3.up, body.velocity), 0f, .01f);
        }
    }
}
