// The start: does the engine's part for the game's scripts. It builds in code the scene objects the scripts
// expect (as a scene file would), runs the engine stand-in's frame loop while it feeds input, and prints
// the game's log and what changed. `profiler` as an argument runs 001_part's scripts instead.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Melee;
using Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Player.Movement;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Serializable.CharacterUtils.MotionTypes;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Image = Assets.Scripts.Behaviours.UI.Framework.Image;
using Motion = Assets.Scripts.Behaviours.CharacterUtils.Transformation.Motion;

public static class Program {

    public static void Main(string[] args) {
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "pony-example"));
        // Seeds UnityEngine.Random so the scripts' random draws, and with them the printed
        // results, repeat from run to run.
        UnityEngine.Random.seed = 7;
        // Only an exact first argument of profiler switches scenes; no arguments or any other word
        // runs the game scene.
        if (args.Length > 0 && args[0] == "profiler")
            Profiler();
        else
            Game();
    }

    // 001_part's profiler test scene: coroutines for 5 s, USTest's timed sections, a timed self-destruct.
    private static void Profiler() {
        new GameObject("TestUnityScript").AddComponent<TestUnityScript>();
        var us = new GameObject("USTest");
        us.AddComponent<USTest>();
        var timed = new GameObject("TimedObjectDestructor");
        timed.AddComponent<TimedObjectDestructor>();
        // 5.5 s of game time, half a second past the coroutines' 5 s, so they end before the
        // results are printed.
        Engine.Run(5.5f);
        Console.WriteLine("USTest at " + us.transform.position + ", rotated " + us.transform.eulerAngles);
        // Unity's overloaded == is true for a destroyed object, so this tells whether the
        // destructor's timer removed it.
        Console.WriteLine("TimedObjectDestructor's object " + (timed == null ? "destroyed" : "still there"));
        Console.WriteLine(Benchy.Report());
    }

    private static void Game() {
        var camera = new GameObject("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraOrbitUserInput>(); // the orbit places the camera first, the shake then moves it
        var shake = camera.AddComponent<CameraShake>();
        shake.minDistanceToShake = 20;
        shake.shakeFalloff = AnimationCurve.Linear(0, 1, 20, .5f);
        shake.startFrequencies = new Vector3(30, 40, 50);
        shake.frequencyReduce = new Vector3(10, 10, 10);
        shake.shakeEndAmplitudeReduce = 5;
        camera.transform.position = new Vector3(0, 2, -5);

        var app = new GameObject("Application");
        // Kept inactive while its components are added so none starts up before mainCamera is
        // assigned; SetActive(true) below then wakes them all with their fields set. The spell
        // definitions and the player are built the same way.
        app.SetActive(false);
        app.AddComponent<EventManager>();
        app.AddComponent<UnityDebugCatcher>();
        app.AddComponent<GlobalParent>();
        app.AddComponent<Surrogator>();
        app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.SPELLS, maxClips = 50 } };
        var global = app.AddComponent<GlobalRequirements>();
        global.mainCamera = camera;
        app.SetActive(true);

        // The HUD's stamina bar
        var hud = new GameObject("HUD", typeof(RectTransform), typeof(Canvas));
        var bar = new GameObject("Stamina Bar", typeof(RectTransform));
        bar.transform.parent = hud.transform;
        new GameObject("Stamina", typeof(RectTransform)).transform.parent = bar.transform;

        var floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        // A 1 m thick box centred at y = -.5 puts the floor's top face at y = 0.
        floor.transform.position = new Vector3(0, -.5f, 0);

        // The spell data names these prefabs; a scene's assets would hold them.
        var shot = new GameObject("Projectile");
        shot.AddComponent<MeshRenderer>();
        // The component type is looked up by its full name in the assembly that holds Magic, so
        // this string must match that class exactly.
        shot.AddComponent(typeof(Magic).Assembly.GetType("Assets.Scripts.Behaviours.Spells.SpellControllers.ProjectileController"));
        new GameObject("Trail", typeof(TrailRenderer)).transform.parent = shot.transform;
        Resources.Register("Magic/Prefabs/Projectile", shot);
        // One explosion object per ClosestColor name, so whichever colour a spell ends up with
        // finds a prefab under Explosions.
        foreach (string color in Enum.GetNames(typeof(ClosestColor)))
            Resources.Register("Magic/Prefabs/Explosions/" + color, new GameObject(color));
        var definitions = new GameObject("Spell Definitions");
        definitions.SetActive(false);
        definitions.AddComponent<SpellDefinitions>().elementFiles = new[] { Resources.Load<ElementDefinition>("Magic/Elements/Projectile") };
        definitions.SetActive(true);

        // Clears saved play data first so each run starts from the same saves, whatever a previous
        // run left in the folder.
        PlayerSave.RevertPlayData();
        PlayerSave.WriteAcquiredElement("Projectile", true);
        // Slot 0 holds a single Projectile element, the element marked as acquired just above.
        PlayerSave.WriteSpell(0, new[] { new Element(SpellDefinitions.LoadDefinition("Projectile")) });

        var target = new GameObject("Target");
        // With its 2 x 3 x 2 box centred at y = 1.5, the target spans y 0 to 3, standing on the
        // floor 12 m along z.
        target.transform.position = new Vector3(0, 1.5f, 12);
        target.AddComponent<BoxCollider>().size = new Vector3(2, 3, 2);
        target.AddComponent<EntityHitBox>();
        var entity = target.AddComponent<Entity>();
        entity.maxHealth = 100;
        // AI_ENEMY matches the offensive filters of both the player's magic and the sword, so
        // either can damage this target.
        entity.deffensiveTeams = new[] { EntityTeam.AI_ENEMY };
        entity.SetToMaxHealth();
        int damage = 0;
        // Sums the amount of every damage event; the total is printed after the cast.
        entity.events.damagedEvents.AddListener(info => damage += info.Damage);

        var player = new GameObject("Player");
        player.SetActive(false);
        player.transform.position = new Vector3(0, 1, 0);
        var source = new GameObject("Spell Source").transform;
        source.parent = player.transform;
        // Before the player moves, the source sits at (0, 2, 1) in world space: the player's (0,
        // 1, 0) plus this offset.
        source.localPosition = new Vector3(0, 1, 1);
        player.AddComponent<LocomotionUserInput>();
        var magic = player.AddComponent<Magic>();
        magic.spellSourcePosition = source;
        magic.offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
        player.AddComponent<MagicGUI>().iconPrefab = new GameObject("Icon", typeof(Image));
        player.AddComponent<MagicControl>();
        player.AddComponent<SpellLoader>();
        player.AddComponent<MagicUserInput>().castPosition = source;
        player.AddComponent<PlayerLoadedEventCaller>();
        AddJump(player);
        // The shoulder is kept so the swing below can rotate it by hand.
        var shoulder = AddMelee(player);
        player.SetActive(true);
        // One frame so that start-up on the newly active player runs before any input is fed.
        Engine.Step();

        Console.WriteLine("-- walking forward for 1 s");
        // Held at 1 for one second of frames, then released before the position is read.
        Input.SetAxis("Keyboard Vertical", 1);
        Engine.Run(1);
        Input.SetAxis("Keyboard Vertical", 0);
        Console.WriteLine("player at " + player.transform.position);

        Console.WriteLine("-- casting the Projectile spell at the target");
        Input.SetButton("Cast Spell", true);
        Engine.Run(.2f);
        Input.SetButton("Cast Spell", false);
        // The damage is read only after these 8 s, so a hit that lands while the camera is watched
        // is counted.
        WatchCamera(camera, player, "the strike's shake", 8);
        Console.WriteLine("target took " + damage + " damage of its " + entity.maxHealth + " health");

        Console.WriteLine("-- jumping");
        float ground = player.transform.position.y, top = ground;
        // Pressed for a single frame, then released; the jump has to start from that one press.
        Input.SetButton("Jump", true);
        Engine.Step();
        Input.SetButton("Jump", false);
        // Samples the height before each of 90 further frames, the first right after the press
        // frame; top keeps the highest, so the printed height is the peak minus the starting
        // level.
        for (int i = 0; i < 90; i++, Engine.Step())
            top = Mathf.Max(top, player.transform.position.y);
        Console.WriteLine("jumped " + (top - ground).ToString("0.00") + " m high, landed at " + player.transform.position);

        Console.WriteLine("-- swinging the sword at a training dummy");
        var dummy = new GameObject("Training Dummy");
        // 1 m up and 1 m along z from the player puts the dummy level with the shoulder, which
        // sits 1 m above the player.
        dummy.transform.position = player.transform.position + new Vector3(0, 1, 1);
        dummy.AddComponent<SphereCollider>().radius = .3f;
        dummy.AddComponent<EntityHitBox>();
        var dummyEntity = dummy.AddComponent<Entity>();
        dummyEntity.maxHealth = 20;
        dummyEntity.deffensiveTeams = new[] { EntityTeam.AI_ENEMY };
        dummyEntity.SetToMaxHealth();
        dummyEntity.events.damagedEvents.AddListener(info => Console.WriteLine("dummy struck for " + info.Damage + " by " + info.Cause.name));
        // The swing starts from 80° yaw; the Step after it applies the pose before the attack is
        // pressed.
        shoulder.localRotation = Quaternion.Euler(0, 80, 0);
        Engine.Step();
        Input.SetButton("Melee", true);
        Engine.Step();
        Input.SetButton("Melee", false);
        var animator = player.GetComponent<Animator>();
        animator.SetCurrentState(0, "Slash"); // the animator controller would enter the attack's state
        // 21 steps of 8° from 80 to -80; at i = 10 the yaw is 0, so the shoulder's local z points
        // the way the dummy was offset, as long as the player is unrotated.
        for (int i = 0; i <= 20; i++, Engine.Step())   // and its animation swing the sword across
            shoulder.localRotation = Quaternion.Euler(0, Mathf.Lerp(80, -80, i / 20f), 0);
        // Back to Idle so the attack's state has ended before the camera is watched.
        animator.SetCurrentState(0, "Idle");
        WatchCamera(camera, player, "the swing's impulse", 2);
    }

    // Runs the given seconds and prints how far the camera was moved off its orbit's rest behind the player, at most and at the end.
    private static void WatchCamera(GameObject camera, GameObject player, string cause, float seconds) {
        var orbit = camera.GetComponent<CameraOrbit>();
        // Rest point: the player's position raised by targetHeight, plus targetDistance along the
        // back vector turned by pitch look.y and yaw look.x. With look (0, 0), a height of 2 and a
        // distance of 5, it is the player's position plus (0, 2, -5).
        Func<float> off = () => Vector3.Distance(camera.transform.position, player.transform.position + Vector3.up * orbit.targetHeight
            + Quaternion.Euler(orbit.look.y, orbit.look.x, 0) * Vector3.back * orbit.targetDistance);
        float most = 0;
        // Time is summed from Time.deltaTime, so the loop runs as many frames as the seconds take;
        // with 0.02 s frames, 2 s gives about 100 samples, each taken before its Step.
        for (float t = 0; t < seconds; t += Time.deltaTime, Engine.Step())
            most = Mathf.Max(most, off());
        Console.WriteLine("camera moved by " + cause + " up to " + most.ToString("0.00") + " m off its orbit's rest, " + off().ToString("0.00") + " m after " + seconds + " s (yaw " + orbit.look.x.ToString("0.0") + ")");
    }

    /// <summary>
    /// Empty arrays rather than null for break points and effects; the name serves as both the ID
    /// and the animator state, so Slash lines up with the state set during the swing.
    /// </summary>
    private static ActionProperties Action(string name, Motion motion) {
        return new ActionProperties {
            uniqueID = name, mecanimName = name, motion = motion, transitionBreakPoints = new BreakPoint[0],
            startEffects = new EffectSelector[0], endEffects = new EffectSelector[0]
        };
    }

    // Jumps rising by a motion curve, as the jump animation's data would hold it.
    private static void AddJump(GameObject player) {
        player.AddComponent<JumpUserInput>();
        var motion = player.AddComponent<Motion>();
        motion.maxTime = 2f;
        motion.height = new HeightMotion { enable = true, multiplier = 1,
            curve = new AnimationCurve(new Keyframe(0, 12), new Keyframe(.3f, 12), new Keyframe(.31f, 0)) };
        motion.distance = new DistanceMotion();
        motion.rotation = new RotationMotion();
        var jumps = player.GetComponent<Jumps>();
        // One action serves both the high jump and the dodge.
        jumps.highJump = jumps.dodge = Action("Jump", motion);
        jumps.setMidairTime = .2f;
    }

    // A sword mounted on the shoulder, swung by the "Melee" button.
    private static Transform AddMelee(GameObject player) {
        var team = player.AddComponent<Entity>();
        team.maxHealth = 10;
        // The player's own entity is on PLAYER, which neither its magic nor its sword filter
        // targets.
        team.deffensiveTeams = new[] { EntityTeam.PLAYER };
        team.SetToMaxHealth();
        var shoulder = new GameObject("Shoulder").transform;
        shoulder.parent = player.transform;
        shoulder.localPosition = Vector3.up;

        var sword = new GameObject("Sword");
        sword.AddComponent<ActionExecutor>();
        var follow = sword.AddComponent<FollowTransform>();
        follow.positionSpeed = follow.rotationSpeed = 1000;
        var weapon = sword.AddComponent<MeleeWeapon>();
        weapon.damage = 4;
        weapon.offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
        var nodes = new GameObject("Nodes").transform;
        nodes.parent = sword.transform;
        for (int i = 1; i <= 3; i++) {
            var node = new GameObject("Node" + i).transform;
            node.parent = nodes;
            // The nodes sit .5, 1 and 1.5 m along the sword's local z.
            node.localPosition = new Vector3(0, 0, .5f * i);
        }
        var collider = sword.GetComponent<MeleeCollider>();
        collider.raycasterParent = nodes;
        collider.castRadius = .1f;
        // -1 sets every bit, so the mask covers all layers.
        collider.layerMask = -1;
        sword.AddComponent<MeleeDamage>();
        var slash = new GameObject("Slash");
        slash.transform.parent = sword.transform;
        slash.AddComponent<MeshRenderer>();
        slash.AddComponent<AnimateTiledTexture>().scriptControl = true;
        sword.AddComponent<WeaponPartGetter>().slashEffectObject = slash.transform;
        Resources.Register("Example/Sword", sword);

        var system = player.AddComponent<MeleeSystem>();
        var effects = player.GetComponent<MeleeEffects>();
        effects.cameraImpulseAmplitude = 1;
        effects.cameraImpulseSpeed = 5;
        effects.cameraImpulseDelay = .4f;
        system.attacks = new[] { new MeleeAttackProperties { timeToContinueCombo = 2, enqueuedActionTimeout = 1, cameraImpulseMultiplier = 1,
            infiniteWeaponFollow = true, character = Action("Slash", null), weapon = Action("SlashWeapon", null) } };
        // The single attack doubles as the jump attack.
        system.jumpAttack = system.attacks[0];
        system.jumpAttackAirTime = 3;
        var loader = player.AddComponent<WeaponLoader>();
        loader.weaponPrefab = sword;
        loader.mountPoint = shoulder;
        // This name has to match the button that the game scene presses.
        player.AddComponent<MeleeWeaponUserInput>().button = "Melee";
        return shoulder;
    }
}
