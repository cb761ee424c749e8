using System.IO;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;

namespace Tests {
    // The scene setup the test files share.
    public static class Scene {
        // internal to the game
        public static readonly System.Type ProjectileController =
            typeof(Magic).Assembly.GetType("Assets.Scripts.Behaviours.Spells.SpellControllers.ProjectileController");

        // A fresh scene holding only the event system; a game the last test left paused is resumed first.
        public static void New() {
            // Pause state is read statically and outlives the reset, so it is cleared before the
            // reset.
            if (Pause.IsPaused) Pause.ResumeGame();
            UnityEngine.Engine.Reset();
            // Created after the reset, which would otherwise remove it.
            new GameObject("Events").AddComponent<EventManager>();
        }

        // Saves in a folder of their own, nothing written yet; returns the folder.
        public static string SaveFolder() {
            // A new GUID per call, so no test reads another's saves.
            string dir = Path.Combine(Path.GetTempPath(), "tests-" + System.Guid.NewGuid());
            Application.SetPersistentDataPath(dir);
            return dir;
        }

        // A save folder of its own holding the default save.
        public static void FreshSave() {
            SaveFolder();
            // Runs after the path change, so the default save lands in the new folder.
            PlayerSave.RevertPlayData();
        }

        // A camera Camera.main does not find (untagged), shaking if asked.
        public static GameObject Camera(Vector3 at = default(Vector3), bool shake = false, string name = "Camera") {
            var cam = new GameObject(name);
            cam.AddComponent<UnityEngine.Camera>();
            if (shake) cam.AddComponent<CameraShake>();
            cam.transform.position = at;
            return cam;
        }

        // The camera tagged "MainCamera", the one Camera.main finds.
        public static GameObject MainCamera(Vector3 at = default(Vector3), bool shake = false, string name = "Main Camera") {
            var cam = Camera(at, shake, name);
            // Camera.main looks for this tag; Camera alone leaves it untagged.
            cam.tag = "MainCamera";
            return cam;
        }

        // The application object spells need (global parent, surrogates, spell audio, GlobalRequirements on cam);
        // built inactive, activated unless told not to (to set more before Awake).
        public static GlobalRequirements SpellServices(GameObject cam, bool activate = true) {
            var app = new GameObject("App");
            // Inactive while components and fields are set. With activate false, the caller can
            // add more (SpellDefinitions in the spell test) before Awake.
            app.SetActive(false);
            app.AddComponent<GlobalParent>();
            app.AddComponent<Surrogator>();
            app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.SPELLS, maxClips = 50 } };
            var global = app.AddComponent<GlobalRequirements>();
            global.mainCamera = cam;
            app.SetActive(activate);
            return global;
        }

        // A GlobalRequirements of its own, made the instance, with the camera and player.
        public static GlobalRequirements Global(GameObject cam, GameObject player) {
            var global = new GameObject("Global").AddComponent<GlobalRequirements>();
            global.mainCamera = cam;
            global.Player = player;
            GlobalRequirements.Instance = global;
            return global;
        }

        // The Projectile prefab (with its trail) and the explosions; returns the prefab.
        public static GameObject RegisterProjectile() {
            var shot = new GameObject("Projectile");
            shot.AddComponent<MeshRenderer>();
            shot.AddComponent(ProjectileController);
            new GameObject("Trail").AddComponent<TrailRenderer>().transform.parent = shot.transform;
            // Registered under the path the spell loading asks Resources for.
            Resources.Register("Magic/Prefabs/Projectile", shot);
            RegisterExplosions();
            return shot;
        }

        // An explosion prefab for every ClosestColor name.
        public static void RegisterExplosions() {
            // One prefab per color name, so whatever color an explosion resolves to has a prefab.
            foreach (string color in System.Enum.GetNames(typeof(ClosestColor)))
                Resources.Register("Magic/Prefabs/Explosions/" + color, new GameObject(color));
        }

        // SpellDefinitions holding the named elements.
        public static void Definitions(params string[] names) {
            var defs = new GameObject("Spell Definitions");
            // Inactive until elementFiles is set, so it wakes with the elements already present.
            defs.SetActive(false);
            defs.AddComponent<SpellDefinitions>().elementFiles =
                names.Select(n => Resources.Load<ElementDefinition>("Magic/Elements/" + n)).ToArray();
            defs.SetActive(true);
        }

        // An entity at full health on the given teams (its other fields as the inspector leaves them).
        public static Entity Entity(GameObject go, int health, params EntityTeam[] teams) {
            var entity = go.AddComponent<Entity>();
            entity.maxHealth = health;
            entity.deffensiveTeams = teams;
            // Called after maxHealth is set, so the entity starts at the new maximum, e.g. 100.
            entity.SetToMaxHealth();
            return entity;
        }

        // An action named id (unique ID and mecanim name), without effects or break points.
        public static ActionProperties Action(string id, Assets.Scripts.Behaviours.CharacterUtils.Transformation.Motion motion = null) {
            return new ActionProperties {
                uniqueID = id, mecanimName = id, motion = motion, startEffects = new EffectSelector[0],
                endEffects = new EffectSelector[0], transitionBreakPoints = new BreakPoint[0]
            };
        }

        // A box to stand on.
        public static GameObject Floor(Vector3 at, Vector3 size, string tag = null, string name = "Floor") {
            var floor = new GameObject(name);
            floor.AddComponent<BoxCollider>().size = size;
            floor.transform.position = at;
            // Without a tag argument the floor keeps the default tag.
            if (tag != null) floor.tag = tag;
            return floor;
        }
    }
}
