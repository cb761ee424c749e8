/*
 * Runs the spell pipeline in full from the save through to damage. World resets the scene and
 * save, adds the spell services and a camera, registers the flame and beam prefabs, and loads the
 * named element definitions. SaveSpell writes the elements as the spell in slot 0, Target and Ally
 * place hit boxes, and Player assembles the components that load that spell and cast it on the
 * "Cast Spell" button. Each test calls World first and SaveSpell before Player. It then drives
 * frames with Engine.Step and Engine.Run and checks the damage list, transforms or save contents.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Image = Assets.Scripts.Behaviours.UI.Framework.Image;
using Assets.Scripts.Behaviours.Spells.SpellControllers.Beam;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using Xunit;

namespace Tests {
    public class MagicTests {
        // The scene objects every spell needs: events, global parent, surrogates, audio, shaking camera.
        internal static void World(params string[] elementNames) {
            Scene.New();
            Scene.FreshSave();
            // The camera sits 1.5 m up and 3 m behind the origin, so its view along +z passes over
            // the ally and reaches the target at z = 10.
            Scene.SpellServices(Scene.MainCamera(new Vector3(0, 1.5f, -3), shake: true, name: "Camera"));
            RegisterPrefabs();
            Scene.Definitions(elementNames);
        }

        // Prefabs the element data names, built from the game's own components; Register makes them assets.
        private static void RegisterPrefabs() {
            Scene.RegisterProjectile();
            // There is one flame prefab per ClosestColor name, registered under
            // Magic/Prefabs/Flames/<name>, so a colour can be resolved to a prefab by name as
            // ClosestColorSelector does below.
            foreach (string color in System.Enum.GetNames(typeof(ClosestColor))) {
                var flame = new GameObject(color);
                flame.AddComponent<ParticleSystem>();
                flame.AddComponent<LightController>();
                flame.AddComponent<FlamethrowerController>();
                Resources.Register("Magic/Prefabs/Flames/" + color, flame);
            }

            // The beam has three pieces. The ray carries an Animator beside its controller, the
            // pulse carries only its controller, and the sparks are a particle system with a
            // light; the beam test finds the ray's clone by its name.
            var ray = new GameObject("BeamRay");
            ray.AddComponent<Animator>();
            ray.AddComponent<BeamRayController>();
            Resources.Register("Magic/Prefabs/BeamRay", ray);
            Resources.Register("Magic/Prefabs/BeamPulse", new GameObject("BeamPulse").AddComponent<BeamPulseController>().gameObject);
            var sparks = new GameObject("BeamSparks");
            sparks.AddComponent<ParticleSystem>();
            sparks.AddComponent<LightController>();
            Resources.Register("Magic/Prefabs/BeamSparks", sparks);
        }

        // An enemy 10 m ahead; returns the list its damage events are recorded in.
        internal static List<int> Target() {
            var target = new GameObject("Target");
            target.transform.position = new Vector3(0, 1, 10);
            // A 2 m box centred at (0, 1, 10) spans x -1..1, y 0..2 and z 9..11, squarely across
            // the line the shots travel.
            target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            target.AddComponent<EntityHitBox>();
            // With 1000 health the target survives the test's hits of 10 and 4. Zero invincibility
            // after a strike lets each consecutive beam strike be recorded.
            var entity = Scene.Entity(target, 1000, EntityTeam.AI_ENEMY);
            entity.invincibilityAfterStruck = 0;
            var damage = new List<int>();
            // Amounts are appended in order, so tests compare whole sequences such as {10, 10}
            // after two shots.
            entity.events.damagedEvents.AddListener(info => damage.Add(info.Damage));
            return damage;
        }

        // A PLAYER-team body low across the shot's path, under the camera's aim ray: shots fly on past it.
        internal static void Ally(Vector3 at, Vector3 size) {
            var ally = Scene.Floor(at, size, name: "Ally");
            ally.AddComponent<EntityHitBox>();
            Scene.Entity(ally, 100, EntityTeam.PLAYER);
        }

        // The player as a scene holds it: its saved spells are loaded by SpellLoader, cast by MagicUserInput.
        internal static void Player() {
            var player = new GameObject("Player");
            // The object stays inactive while its components are added and wired. Their start-up
            // code then runs at SetActive(true), after spellSourcePosition, offensiveFilter,
            // iconPrefab and castPosition are all set.
            player.SetActive(false);
            var source = new GameObject("Spell Source").transform;
            source.parent = player.transform;
            // Shots start 1 m up and 0.5 m ahead of the player's origin.
            source.localPosition = new Vector3(0, 1, 0.5f);

            player.AddComponent<PhysicalEffects>();
            var magic = player.AddComponent<Magic>();
            magic.spellSourcePosition = source;
            // Only the AI_ENEMY team is listed as an offensive target.
            magic.offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.AI_ENEMY } };
            var icon = new GameObject("Icon");
            icon.AddComponent<Image>();
            player.AddComponent<MagicGUI>().iconPrefab = icon;
            player.AddComponent<MagicControl>();
            player.AddComponent<SpellLoader>();
            player.AddComponent<MagicUserInput>().castPosition = source;
            player.SetActive(true);
        }

        /// <summary>
        /// Each element is marked acquired, and then all of them are written, in the given order,
        /// as the one spell in slot 0.
        /// </summary>
        internal static void SaveSpell(params string[] elementNames) {
            foreach (string name in elementNames)
                PlayerSave.WriteAcquiredElement(name, true);
            PlayerSave.WriteSpell(0, elementNames.Select(n => new Element(SpellDefinitions.LoadDefinition(n))).ToArray());
        }

        [Fact]
        public void SpellBuilderSavesTwoAcquiredElementsAsASpellInTheSelectedSlot() {
            World("Projectile", "Flamethrower");
            PlayerSave.WriteAcquiredElement("Projectile", true);
            PlayerSave.WriteAcquiredElement("Flamethrower", true);

            var elementPanel = new GameObject("Elements").AddComponent<ItemList>();
            var buildPanel = new GameObject("Build").AddComponent<ItemList>();
            var spellPanel = new GameObject("Spells").AddComponent<ItemList>();
            // The final argument, 3, is the number of spell slots. With no saved spell, the spell
            // panel shows three empty slots.
            var builder = new SpellBuilder(PlayerSave.GetAcquiredElements(), elementPanel, buildPanel, spellPanel, 3);

            var acquired = new List<Assets.Scripts.Other.UI.Listable>();
            foreach (Assets.Scripts.Other.UI.Listable element in elementPanel)
                acquired.Add(element);
            acquired.ForEach(buildPanel.AddObject);
            // Selecting an empty slot tells MakeSpell where to write the spell.
            GUI.QueueClick("Empty Slot");
            Engine.Step();
            Assert.Equal(new[] { "1", "2", "3" }, GUI.Drawn.Where(d => d.kind == "Texture").Select(d => d.text).TakeLast(3)); // empty slots show their number icons
            builder.MakeSpell();

            // Slot 0 now holds both elements in build order.
            Assert.Equal(new[] { "Projectile", "Flamethrower" }, PlayerSave.GetSpellNames()[0]);
            Assert.Equal("Projectile", spellPanel.GetSelected().GetName());
            Assert.Equal(0, buildPanel.Count());
            new SpellBuilder(PlayerSave.GetAcquiredElements(), elementPanel, buildPanel, spellPanel, 3); // as ReloadSpells does
            // Rebuilding on the same spell panel gives three entries (the new spell plus two empty
            // slots), not 3 + 3. The panel is refilled, not appended to.
            Assert.Equal(3, spellPanel.Count());
        }

        [Fact]
        public void LoadedProjectileSpellIsCastOnInputAndItsShotDamagesTheEntity() {
            World("Projectile");
            SaveSpell("Projectile");
            List<int> damage = Target();
            Ally(new Vector3(0, 0.6f, 3), new Vector3(2, 1.3f, 1));
            Player();
            // One frame lets the player's components start and load slot 0 before any input
            // arrives.
            Engine.Step();

            Input.SetButton("Cast Spell", true);
            Engine.Step();
            Input.SetButton("Cast Spell", false);
            Engine.Step();

            // Single requires exactly one active projectile; the activeSelf filter skips inactive
            // instances.
            var shot = Object.FindObjectsOfType(Scene.ProjectileController).Cast<Component>().Single(p => p.gameObject.activeSelf).gameObject;
            Vector3 start = shot.transform.position;
            Engine.Step();
            Assert.True(shot.transform.position.z > start.z);

            Engine.Run(1f);
            // The one hit deals 10. The shot object still exists afterwards but has been
            // deactivated.
            Assert.Equal(new[] { 10 }, damage);
            Assert.False(shot.activeSelf);

            // at a high frame rate each frame moves the shot less than maxDistanceToCast: it still hits
            Input.SetButton("Cast Spell", true);
            Engine.Step();
            Input.SetButton("Cast Spell", false);
            // The second argument sets the frame length to 1 ms, so this runs a thousand short
            // frames.
            Engine.Run(1f, 0.001f);
            Assert.Equal(new[] { 10, 10 }, damage);
        }

        [Fact]
        public void AimFollowsTheCameraRayPastThePonysOwnColliderAndOnceTheDeveloperLockIsReleased() {
            World("Projectile");
            SaveSpell("Projectile");
            Player();
            var player = GameObject.Find("Player");
            player.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1); // all the camera's ray meets
            var locker = player.AddComponent<Assets.Scripts.Behaviours.Developer.DeveloperLockTarget>();
            // The lock target sits at x = 10, off to the side of the spell source. A lock left on
            // would turn the shot toward it and pull forward.z far below 0.99.
            new GameObject("Dummy") { tag = "DEVELOPER_TARGET_LOCK" }.transform.position = new Vector3(10, 1, 0);
            Engine.Step();
            locker.enabled = true; // as in developer mode
            foreach (KeyCode key in new[] { KeyCode.Keypad2, KeyCode.Keypad3 }) { Input.SetKey(key, true); Engine.Step(); } // lock, unlock
            Input.SetButton("Cast Spell", true);
            Engine.Step();
            var shot = Object.FindObjectsOfType(Scene.ProjectileController).Cast<Component>().Single(p => p.gameObject.activeSelf);
            // A forward.z above 0.99 keeps the aim within about 8 degrees of straight ahead, since
            // cos 8° ≈ 0.990.
            Assert.True(shot.transform.forward.z > 0.99f, "aim " + shot.transform.forward);
        }

        [Fact]
        public void HeldBeamStrikesContinuouslyUntilReleased() {
            World("Beam");
            SaveSpell("Beam");
            List<int> damage = Target();
            Player();
            Engine.Step();

            Input.SetButton("Cast Spell", true);
            Engine.Run(0.2f);
            Assert.Empty(damage); // still charging

            Engine.Run(1f);
            // At least five strikes land in the second the button is held, and every one deals 4.
            Assert.True(damage.Count >= 5, "strikes while held: " + damage.Count);
            Assert.All(damage, d => Assert.Equal(4, d));
            GameObject.Find("Target").transform.position = new Vector3(0, 1, -50); // out of the ray: it reaches its RANGE again
            Engine.Step();
            // With nothing blocking it, the ray's z scale equals its full length of 40.
            Assert.Equal(40f, GameObject.Find("BeamRay(Clone)").transform.localScale.z);

            Input.SetButton("Cast Spell", false);
            Engine.Step();
            int afterRelease = damage.Count;
            Engine.Run(0.5f);
            Assert.Equal(afterRelease, damage.Count);

            GameObject.Find("Player").GetComponent<Magic>().DestroySpells(); // as a reload of the spells does
            Engine.Step();
            // FindObjectsOfTypeAll also returns inactive objects, so even a hidden Beam clone left
            // behind would fail this check.
            Assert.DoesNotContain(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name.StartsWith("Beam") && g.name.EndsWith("(Clone)"));
        }

        [Fact]
        public void ClosestColorSelectorReturnsThePrefabOfTheNearestNamedColour() {
            Engine.Reset();
            var prefabs = new[] { "RED", "BLUE", "GREEN", "WHITE" }.Select(n => new GameObject(n)).ToArray();
            var selector = new ClosestColorSelector(prefabs);

            // Each colour resolves to the prefab named after its nearest ClosestColor: reddish to
            // RED, bluish to BLUE, near-white to WHITE.
            Assert.Same(prefabs[0], selector.GetPrefabForColor(new Color(0.8f, 0.15f, 0.1f)));
            Assert.Same(prefabs[1], selector.GetPrefabForColor(new Color(0.1f, 0.2f, 0.7f)));
            Assert.Same(prefabs[3], selector.GetPrefabForColor(new Color(0.95f, 0.95f, 0.9f)));
            Assert.Same(prefabs[2], selector.GetPrefabForColor(ClosestColor.GREEN));
            // A channel slightly above 255 still converts to an R of 255.
            Assert.Equal(255, new Assets.Scripts.Other.Colors.ColorRGB255(255.6f, 0, 0).ToSystemColor().R); // a channel the constructor accepts
        }
    }
}
