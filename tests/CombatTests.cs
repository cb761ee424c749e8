using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Melee;
using Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.CharacterUtils.UI;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Death;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Xunit;

namespace Tests {
    public class CombatTests {

        private class AttackRecorder : EventListener<MeleeAttack> {
            public readonly List<MeleeAttack> attacks = new List<MeleeAttack>();
            public void HandleEvent(MeleeAttack evt) { attacks.Add(evt); }
        }

        private class Recorder : EventListener<Damaged>, EventListener<Killed>, EventListener<Healed> {
            public readonly List<GameEvent> events = new List<GameEvent>();
            public void HandleEvent(Damaged evt) { events.Add(evt); }
            public void HandleEvent(Killed evt) { events.Add(evt); }
            public void HandleEvent(Healed evt) { events.Add(evt); }
            public int Health { get { var d = events.OfType<Damaged>().LastOrDefault(); return d == null ? -1 : d.ResultHealth; } }
        }

        static void Scene() {
            UnityEngine.Engine.Reset();
            new GameObject("Events").AddComponent<EventManager>();
        }

        static Recorder Listen(Entity entity) {
            var rec = new Recorder();
            EventManager.RegisterListener<Damaged>(rec, entity);
            EventManager.RegisterListener<Killed>(rec, entity);
            EventManager.RegisterListener<Healed>(rec, entity);
            return rec;
        }

        // An entity as the inspector leaves it: serialized arrays empty, events present
        static Entity MakeEntity(GameObject go, int health, params EntityTeam[] teams) {
            var entity = go.AddComponent<Entity>();
            entity.maxHealth = health;
            entity.deffensiveTeams = teams;
            entity.damageFilter = new DamageTypeFilter { selectedTypes = new DamageType[0] };
            entity.events = new EntityEvents { damagedEvents = new EntityEvent(), killedEvents = new EntityEvent() };
            entity.SetToMaxHealth();
            return entity;
        }

        static DamageType Type(string name, params DamageType[] subTypes) {
            var t = ScriptableObject.CreateInstance<DamageType>();
            t.name = name;
            t.subTypes = subTypes;
            return t;
        }

        static StrikeInfo Strike(int damage, DamageType type, params EntityTeam[] teams) {
            return new StrikeInfo(null, new EntityFilter { teams = teams }, damage, Vector3.zero, Vector3.forward, type);
        }

        [Fact]
        public void HitBoxStrikesDamageMatchingTeamThenInvincibleHealCappedAndKill() {
            Scene();
            var enemy = new GameObject("Enemy");
            var entity = MakeEntity(enemy, 10, EntityTeam.AI_ENEMY);
            var fire = Type("Fire");
            entity.damageFilter.selectedTypes = new[] { fire };   // ALLOW_ALL_BUT_SELECTED
            var hitBox = new GameObject("HitBox");
            hitBox.transform.parent = enemy.transform;
            hitBox.AddComponent<SphereCollider>();
            var box = hitBox.AddComponent<EntityHitBox>();
            var rec = Listen(entity);
            var unityDamaged = new List<StrikeInfo>();
            var unityKilled = new List<StrikeInfo>();
            entity.events.damagedEvents.AddListener(unityDamaged.Add);
            entity.events.killedEvents.AddListener(unityKilled.Add);
            UnityEngine.Engine.Step();

            box.Strike(Strike(3, null, EntityTeam.PLAYER));            // wrong team
            Assert.Empty(rec.events);
            var hit = Strike(3, null, EntityTeam.AI_ENEMY);
            box.Strike(hit);
            Assert.Equal(7, rec.Health);
            Assert.Same(hit, unityDamaged.Single());
            box.Strike(Strike(3, null, EntityTeam.AI_ENEMY));          // still invincible
            Assert.Single(rec.events);

            UnityEngine.Engine.Run(.6f);
            box.Strike(Strike(3, fire, EntityTeam.AI_ENEMY));          // filtered type
            Assert.Single(rec.events);
            box.Strike(Strike(4, Type("Ice"), EntityTeam.AI_ENEMY));
            Assert.Equal(3, rec.Health);

            entity.Heal(20);
            var healed = rec.events.OfType<Healed>().Single();
            Assert.Equal(7, healed.Amount);
            Assert.Equal(10, healed.ResultHealth);

            UnityEngine.Engine.Run(.6f);
            entity.DirectDamage(Strike(10, null));
            Assert.Equal(0, rec.Health);
            Assert.IsType<Killed>(rec.events.Last());
            Assert.Single(unityKilled);
        }

        [Fact]
        public void DamageTypeFilterModesSubTypesAndInvincibleFlags() {
            Scene();
            var entity = MakeEntity(new GameObject("Golem"), 100);
            entity.invincibilityAfterStruck = 0f;
            var fire = Type("Fire");
            entity.damageFilter.mode = FilterMode.ONLY_ALLOW_SELECTED;
            entity.damageFilter.selectedTypes = new[] { Type("Elemental", fire) };
            entity.damageFilter.defaultTypeMatches = false;
            var rec = Listen(entity);
            UnityEngine.Engine.Step();

            entity.DirectDamage(Strike(5, null));
            entity.DirectDamage(Strike(5, Type("Slash")));
            Assert.Empty(rec.events);
            entity.DirectDamage(Strike(5, fire));                     // a sub type of the selected one
            Assert.Equal(95, rec.Health);

            UnityEngine.Engine.Step();
            entity.invincible = true;
            entity.DirectDamage(Strike(5, fire));
            Assert.Single(rec.events);
            entity.constantHealth = true;                              // event without loss
            entity.DirectDamage(Strike(5, fire));
            Assert.Equal(2, rec.events.Count);
            Assert.Equal(95, rec.Health);

            entity.invincible = entity.constantHealth = false;
            entity.damageFilter.defaultTypeMatches = true;
            entity.KillSelf();
            Assert.IsType<Killed>(rec.events.Last());
        }
    
        // ---- melee scene: a hero whose WeaponLoader mounts a sword prefab on a shoulder pivot ----

        private class Melee {
            public GameObject hero, camera, sword, enemy;
            public Transform pivot;
            public Animator heroAnimator;
            public AudioClip clip;
            public AttackRecorder attacks = new AttackRecorder();
            public List<StrikeInfo> enemyHits = new List<StrikeInfo>(), otherHits = new List<StrikeInfo>();

            public void Swing(float fromYaw, float toYaw) {
                for (int i = 0; i <= 20; i++) {
                    pivot.localRotation = Quaternion.Euler(0, Mathf.Lerp(fromYaw, toYaw, i / 20f), 0);
                    UnityEngine.Engine.Step();
                }
            }
        }

        static ActionProperties Action(string mecanimName) {
            return new ActionProperties {
                uniqueID = mecanimName, mecanimName = mecanimName, transitionBreakPoints = new BreakPoint[0],
                startEffects = new Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.EffectSelector[0],
                endEffects = new Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.EffectSelector[0]
            };
        }

        static MeleeAttackProperties Attack(string name) {
            return new MeleeAttackProperties {
                timeToContinueCombo = 2, enqueuedActionTimeout = 1, infiniteWeaponFollow = true, cameraImpulseMultiplier = 1,
                slashScale = new Vector3(2, 2, 2), character = Action(name), weapon = Action(name + "Weapon")
            };
        }

        static Entity Target(string name, Vector3 at, EntityTeam team, List<StrikeInfo> hits) {
            var go = new GameObject(name);
            go.transform.position = at;
            go.AddComponent<SphereCollider>().radius = .3f;
            go.AddComponent<EntityHitBox>();
            var entity = MakeEntity(go, 100, team);
            entity.invincibilityAfterStruck = 0;
            entity.events.damagedEvents.AddListener(hits.Add);
            return entity;
        }

        static Melee MeleeScene() {
            Scene();
            var m = new Melee();
            m.camera = new GameObject("Main Camera");
            m.camera.tag = "MainCamera";
            m.camera.AddComponent<Camera>();
            m.camera.AddComponent<CameraShake>();
            m.camera.transform.position = new Vector3(0, 1.5f, -3);
            var app = new GameObject("App");
            app.SetActive(false);
            app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.CHARACTER_ACTIONS } };
            GlobalRequirements.Instance = app.AddComponent<GlobalRequirements>();
            GlobalRequirements.Instance.mainCamera = m.camera;
            app.SetActive(true);

            // the sword prefab: blade with three cast nodes, a slash sprite sheet, strike sound and sparks
            var sword = new GameObject("Sword");
            sword.AddComponent<ActionExecutor>();
            var follow = sword.AddComponent<FollowTransform>();
            follow.positionSpeed = follow.rotationSpeed = 1000;
            var weapon = sword.AddComponent<MeleeWeapon>();
            weapon.damage = 4;
            weapon.offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
            var nodes = new GameObject("Nodes");
            nodes.transform.parent = sword.transform;
            for (int i = 1; i <= 3; i++) {
                var node = new GameObject("Node" + i);
                node.transform.parent = nodes.transform;
                node.transform.localPosition = new Vector3(0, 0, .5f * i);
            }
            var collider = sword.GetComponent<MeleeCollider>();
            collider.raycasterParent = nodes.transform;
            collider.castRadius = .1f;
            collider.layerMask = -1;
            sword.AddComponent<MeleeDamage>();
            var blade = new GameObject("Blade");
            blade.transform.parent = sword.transform;
            blade.AddComponent<MeshRenderer>();
            var slash = new GameObject("Slash");
            slash.transform.parent = sword.transform;
            slash.AddComponent<MeshRenderer>();
            var tiles = slash.AddComponent<AnimateTiledTexture>();
            tiles.scriptControl = true;
            tiles.framesPerSecond = 30;
            sword.AddComponent<WeaponPartGetter>().slashEffectObject = slash.transform;
            var audio = sword.AddComponent<RandomAudioClipPlayer>();
            audio.enable = true;
            audio.group = AudioGroupName.CHARACTER_ACTIONS;
            audio.settings = new AProps();
            audio.clips = new[] { m.clip = new AudioClip("Clang", 1f) };
            sword.AddComponent<MeleeAudio>();
            var sparks = new GameObject("Sparks");
            sparks.AddComponent<ParticleSystem>().loop = false;
            Resources.Register("Test/Sparks", sparks);
            var particles = sword.AddComponent<MeleeParticles>();
            particles.prefab = sparks;
            particles.poolSize = 2;
            sword.AddComponent<MeleeSummoner>().secondsTillHide = 2;
            Resources.Register("Test/Sword", sword);

            m.hero = new GameObject("Hero");
            m.hero.SetActive(false);
            m.pivot = new GameObject("Shoulder").transform;
            m.pivot.parent = m.hero.transform;
            m.pivot.localPosition = new Vector3(0, 1, 0);
            MakeEntity(m.hero, 10, EntityTeam.PLAYER);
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

            m.enemy = Target("Enemy", new Vector3(0, 1, 1), EntityTeam.AI_ENEMY, m.enemyHits).gameObject;
            Target("Ally", new Vector3(1, 1, .6f), EntityTeam.PLAYER, m.otherHits);
            Target("Statue", new Vector3(-1, 1, .6f), EntityTeam.AI_ENEMY, m.otherHits).gameObject.tag = "NEVER_STRIKE";
            UnityEngine.Engine.Step();
            return m;
        }

        // Stands in for the animator controller: the action's state is entered or left
        static void Animate(Animator animator, string state) {
            animator.SetCurrentState(0, state);
            UnityEngine.Engine.Step();
        }

        [Fact]
        public void MeleeButtonSwingsComboWhoseArcStrikesMatchingEntitiesOnce() {
            var m = MeleeScene();
            m.pivot.localRotation = Quaternion.Euler(0, 80, 0);
            UnityEngine.Engine.Step();

            Input.SetButton("Melee", true);
            UnityEngine.Engine.Step();
            Input.SetButton("Melee", false);
            Assert.True(m.heroAnimator.GetBool("Slash1"));
            Animate(m.heroAnimator, "Slash1");
            m.Swing(80, -80);                                         // across ally, enemy and the NEVER_STRIKE statue
            var hit = m.enemyHits.Single();
            Assert.Equal(4, hit.Damage);
            Assert.Same(m.hero, hit.Cause);
            Assert.True(hit.Direction.x < 0, "swept right to left: " + hit.Direction);
            Assert.Empty(m.otherHits);
            Assert.Contains(m.hero.GetComponent<Entity>(), m.sword.GetComponent<MeleeWeapon>().offensiveFilter.specificEntitiesNot);

            Input.SetButton("Melee", true);                           // combo: queued until the first swing ends
            UnityEngine.Engine.Step();
            Input.SetButton("Melee", false);
            Animate(m.heroAnimator, "Idle");
            Assert.True(m.heroAnimator.GetBool("Slash2"));
            Animate(m.heroAnimator, "Slash2");
            m.Swing(-80, 80);
            Assert.Equal(2, m.enemyHits.Count);
            Animate(m.heroAnimator, "Idle");

            UnityEngine.Engine.Run(3f);                                // long in the air: jump attack
            Input.SetButton("Melee", true);
            UnityEngine.Engine.Step();
            Assert.Equal(new[] { "Index: 0 is jump: False", "Index: 1 is jump: False", "Index: 0 is jump: True" },
                m.attacks.attacks.Select(a => a.ToString()));
            Assert.True(m.heroAnimator.GetBool("JumpSlash"));
        }
    
        [Fact]
        public void MeleeSwingPlaysSlashImpulseSoundSparksAndSummonsThenHidesSword() {
            var m = MeleeScene();
            var blade = m.sword.transform.Find("Blade").GetComponent<Renderer>();
            var slash = m.sword.transform.Find("Slash").gameObject;
            Assert.False(blade.enabled);                               // starts hidden
            Assert.False(slash.activeSelf);
            float cameraZ = m.camera.transform.position.z;

            m.pivot.localRotation = Quaternion.Euler(0, 40, 0);
            Input.SetButton("Melee", true);
            UnityEngine.Engine.Step();
            Input.SetButton("Melee", false);
            Assert.True(blade.enabled);
            Assert.True(slash.activeSelf);
            Assert.Equal(new Vector3(2, 2, 2), slash.transform.localScale);
            Assert.True(m.camera.transform.position.z > cameraZ + .9f, "camera pushed forward");

            var offsets = new HashSet<Vector2>();
            for (int i = 0; i < 10; i++) {
                offsets.Add(slash.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
                m.pivot.localRotation = Quaternion.Euler(0, 40 - 8 * i, 0);
                UnityEngine.Engine.Step();
            }
            Assert.Equal(4, offsets.Count);                            // every tile of the 2x2 sheet
            Assert.False(slash.activeSelf);

            var hit = m.enemyHits.Single();
            var source = m.sword.GetComponent<AudioSource>();
            Assert.Same(m.clip, source.clip);
            Assert.True(source.isPlaying);
            var spark = Object.FindObjectsOfType<ParticleSystem>().Single();
            Assert.Equal(hit.Point, spark.transform.position);
            Assert.True(spark.isPlaying);

            UnityEngine.Engine.Run(2f);
            Assert.True(m.sword.GetComponent<Animator>().IsTriggerSet("Hide"));
            Assert.True(blade.enabled);
            UnityEngine.Engine.Run(1.1f);                              // no Hide state entered: gives up waiting
            Assert.False(blade.enabled);
        }
    
        [Fact]
        public void PlayerDamageShowsDirectionalIndicatorAndDeathWipesSave() {
            Scene();
            Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "combat-" + System.Guid.NewGuid()));
            PlayerSave.RevertPlayData();
            PlayerSave.WriteCustom("checkpoint", 3);
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            GlobalRequirements.Instance = new GameObject("Global").AddComponent<GlobalRequirements>();

            var hud = new GameObject("HUD");
            var indicators = hud.AddComponent<ShowDamageIndicators>();
            var fades = new[] { "Forward", "Back", "Left", "Right" }.Select(n => {
                var go = new GameObject(n);
                go.transform.parent = hud.transform;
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
            var entity = MakeEntity(player, 10, EntityTeam.PLAYER);
            entity.invincibilityAfterStruck = 0;
            player.AddComponent<PlayerLoadedEventCaller>();
            var label = new GameObject("Health Label");
            label.AddComponent<TextMesh>();
            label.AddComponent<HealthDisplay>().entityGameObject = player;
            UnityEngine.Engine.Run(1.2f);                              // indicators fade out
            Assert.All(fades, f => Assert.False(f.gameObject.activeSelf));

            // strike direction vs camera heading (+z): along it = from behind
            var directions = new[] { Vector3.back, Vector3.forward, Vector3.right, Vector3.left };
            for (int i = 0; i < 4; i++) {
                entity.Damage(new StrikeInfo(null, new EntityFilter { teams = new[] { EntityTeam.PLAYER } }, 1, Vector3.zero, directions[i], null));
                UnityEngine.Engine.Step();
                Assert.Equal(new[] { i }, Enumerable.Range(0, 4).Where(k => fades[k].gameObject.activeSelf));
                Assert.InRange(fades[i].GetComponent<UnityEngine.UI.Image>().color.a, .9f, 1f);
                UnityEngine.Engine.Run(1.2f);
                Assert.False(fades[i].gameObject.activeSelf);
            }
            Assert.Equal("6", label.GetComponent<TextMesh>().text);

            Assert.True(PlayerSave.HasCustom("checkpoint"));
            entity.DirectDamage(new StrikeInfo(null, new EntityFilter(), 6, Vector3.zero, Vector3.forward, null));
            Assert.True(deathScreen.activeSelf);
            Assert.True(Time.timeScale < 1e-6f);
            Assert.False(PlayerSave.HasCustom("checkpoint"));
            Pause.ResumeGame();
        }
    }
}
