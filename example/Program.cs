// The start: does the engine's part for the game's scripts. It builds in code the scene objects the scripts
// expect (as a scene file would), runs the engine stand-in's frame loop while it feeds input, and prints
// the game's log and what changed. `profiler` as an argument runs 001_part's scripts instead.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Image = Assets.Scripts.Behaviours.UI.Framework.Image;

public static class Program {

    public static void Main(string[] args) {
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "pony-example"));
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
        Engine.Run(5.5f);
        Console.WriteLine("USTest at " + us.transform.position + ", rotated " + us.transform.eulerAngles);
        Console.WriteLine("TimedObjectDestructor's object " + (timed == null ? "destroyed" : "still there"));
        Console.WriteLine(Benchy.Report());
    }

    private static void Game() {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        camera.AddComponent<CameraOrbitUserInput>();
        camera.transform.position = new Vector3(0, 2, -5);

        var app = new GameObject("Application");
        app.SetActive(false);
        app.AddComponent<EventManager>();
        app.AddComponent<UnityDebugCatcher>();
        app.AddComponent<GlobalParent>();
        app.AddComponent<Surrogator>();
        app.AddComponent<AudioClipManager>().groups = new[] { new ClipGroup { name = AudioGroupName.SPELLS, maxClips = 50 } };
        var global = app.AddComponent<GlobalRequirements>();
        global.mainCamera = camera;
        global.checkForErrors = false;
        app.SetActive(true);

        var floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        floor.transform.position = new Vector3(0, -.5f, 0);

        // The spell data names these prefabs; a scene's assets would hold them.
        var shot = new GameObject("Projectile");
        shot.AddComponent<MeshRenderer>();
        shot.AddComponent(typeof(Magic).Assembly.GetType("Assets.Scripts.Behaviours.Spells.SpellControllers.ProjectileController"));
        new GameObject("Trail", typeof(TrailRenderer)).transform.parent = shot.transform;
        Resources.Register("Magic/Prefabs/Projectile", shot);
        foreach (string color in Enum.GetNames(typeof(ClosestColor)))
            Resources.Register("Magic/Prefabs/Explosions/" + color, new GameObject(color));
        var definitions = new GameObject("Spell Definitions");
        definitions.SetActive(false);
        definitions.AddComponent<SpellDefinitions>().elementFiles = new[] { Resources.Load<ElementDefinition>("Magic/Elements/Projectile") };
        definitions.SetActive(true);

        PlayerSave.RevertPlayData();
        PlayerSave.WriteAcquiredElement("Projectile", true);
        PlayerSave.WriteSpell(0, new[] { new Element(SpellDefinitions.LoadDefinition("Projectile")) });

        var target = new GameObject("Target");
        target.transform.position = new Vector3(0, 1, 12);
        target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        target.AddComponent<EntityHitBox>();
        var entity = target.AddComponent<Entity>();
        entity.maxHealth = 100;
        entity.deffensiveTeams = new[] { EntityTeam.AI_ENEMY };
        entity.SetToMaxHealth();
        int damage = 0;
        entity.events.damagedEvents.AddListener(info => damage += info.Damage);

        var player = new GameObject("Player");
        player.SetActive(false);
        player.transform.position = new Vector3(0, 1, 0);
        var source = new GameObject("Spell Source").transform;
        source.parent = player.transform;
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
        player.SetActive(true);
        Engine.Step();

        Console.WriteLine("-- walking forward for 1 s");
        Input.SetAxis("Keyboard Vertical", 1);
        Engine.Run(1);
        Input.SetAxis("Keyboard Vertical", 0);
        Console.WriteLine("player at " + player.transform.position);

        Console.WriteLine("-- casting the Projectile spell at the target");
        Input.SetButton("Cast Spell", true);
        Engine.Run(.2f);
        Input.SetButton("Cast Spell", false);
        Engine.Run(2);
        Console.WriteLine("target took " + damage + " damage of its " + entity.maxHealth + " health");
    }
}
