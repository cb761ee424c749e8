/*
 * Builds small spell scenes with the statically imported MagicTests helpers, casts by holding the
 * Cast Spell button while Engine time runs, and checks the damage list that Target returns along
 * with the positions and lifetimes of the spawned spell objects. Each spell test calls Scene
 * before Player, so the prefabs, world, ground and saved spell exist before the caster does. Two
 * further tests check Config lookups and how the PropertyLists of several elements merge, with no
 * casting involved.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Behaviours.Spells.SpellControllers.Burrow;
using Assets.Scripts.Other.Application;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using UnityEngine;
using Xunit;
using static Tests.MagicTests;

namespace Tests {
    // Spell families beyond MagicTests' projectile and beam; its World/Target/Player/SaveSpell build the scene.
    public class SpellTypeTests {
        // The prefabs of these spell families (before World() loads the element data that names them), a ground box and the saved spell; returns the target's damage list.
        private static List<int> Scene(Vector3 targetAt, params string[] elements) {
            var mortar = new GameObject("Mortar");
            mortar.AddComponent<MeshRenderer>();
            mortar.AddComponent<SphereCollider>().radius = 0.2f;
            mortar.AddComponent<MortarController>();
            Resources.Register("Magic/Prefabs/Mortar", mortar);
            var blink = new GameObject("Blink");
            blink.AddComponent<MeshRenderer>();
            blink.AddComponent<BlinkController>();
            Resources.Register("Magic/Prefabs/Blink", blink);
            var crescent = new GameObject("Crescent");
            crescent.AddComponent<MeshRenderer>();
            crescent.AddComponent<CrescentController>();
            Resources.Register("Magic/Prefabs/Crescent", crescent);
            var shield = new GameObject("Shield");
            shield.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 2, 0.2f) } };
            shield.AddComponent<ShieldController>();
            Resources.Register("Magic/Prefabs/Shield", shield);
            Resources.Register("Magic/Prefabs/Burrower", new GameObject("Burrower").AddComponent<BurrowController>().gameObject);
            World(elements);
            // The Projectile prefab is only loaded after World, and its mask of all bits set lets
            // auto-aim consider every layer.
            Resources.Load<GameObject>("Magic/Prefabs/Projectile").GetComponent<SpellController>().autoAimLayerMask = ~0;

            var ground = new GameObject("Ground");
            var box = ground.AddComponent<BoxCollider>();
            // A centre of -0.5 with a height of 1 puts the box's top face at y = 0, and the 80 m
            // sides span -40 to 40 on x and z.
            box.center = new Vector3(0, -0.5f, 0);
            box.size = new Vector3(80, 1, 80);

            SaveSpell(elements);
            List<int> damage = Target();
            // The target is moved only after Target() has created it, because it is found by its
            // name.
            GameObject.Find("Target").transform.position = targetAt;
            return damage;
        }

        /// <summary>
        /// Holds the button for the given simulated time, then releases it and takes one more step
        /// so the release is processed.
        /// </summary>
        private static void Cast(float hold) {
            Input.SetButton("Cast Spell", true);
            Engine.Run(hold);
            Input.SetButton("Cast Spell", false);
            Engine.Step();
        }

        private static IEnumerable<GameObject> Active(string name) {
            // Every GameObject has a Transform, so this finds them all; prefix matching also takes
            // names with suffixes, and the activeInHierarchy filter drops objects that are
            // disabled.
            return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.name.StartsWith(name));
        }

        [Fact]
        public void ConfigReadsTypedValuesByXPathAndLogsBadPathsAndParseFailures() {
            Engine.Reset();
            var logs = new List<string>();
            // The handler prefixes each message with its log type, so errors and plain logs can be
            // told apart below.
            Application.logMessageReceived += (text, stack, type) => logs.Add(type + ": " + text);

            Assert.Equal("save.xml", Config.GetString("player_save/path"));
            Assert.Equal(4, Config.GetInt("application/extra_prepending_stack_frames"));
            Assert.Equal(1f, Config.GetFloat("application/save_format_version"));
            Assert.False(Config.GetBool("application/developer_mode"));

            // This value does not parse as an integer, so the -1 fallback is returned and a log is
            // written.
            Assert.Equal(-1, Config.GetInt("application/script_editor")); // "code"
            Assert.Contains(logs, l => l.StartsWith("Log: Unable to parse integer"));
            Assert.Null(Config.GetString("application/missing"));
            // Lookups are made relative to a config root, so the logged path carries the config/
            // prefix.
            Assert.Contains("Error: Invalid xPath to XML config file: 'config/application/missing'", logs);
            Assert.Equal(-1f, Config.GetFloat("application/missing"));
        }

        [Fact]
        public void ElementPropertiesMergeByTheirTypesRules() {
            World();
            List<PropertyList> Lists(params string[] names) {
                return names.Select(n => new Element(Resources.Load<ElementDefinition>("Magic/Elements/" + n)).Properties).ToList();
            }
            List<PropertyList> lists = Lists("Projectile", "Shield", "Beam");
            var clip = new AudioClip { name = "whoosh" };
            // The first element's audio is replaced with a known clip so the merged result can be
            // checked by reference.
            lists[0].Replace(new Audio(new PropertyData { propertyName = PropertyName.CAST_AUDIO, audioData = new AudioPropertyData { clip = clip } }));
            // An empty list of kept names lets every property take part in the merge.
            PropertyList merged = PropertyList.MergeElements(lists, new List<PropertyName>());
            var props = new FastAccessPropertyList(merged);

            Assert.Equal(16, props.Damage);                           // converging: 10 + 10 * 0.5 + 4 * 0.25
            Assert.Equal(42f, props.Range, 3);                        // 30 + 4 * 0.5 + 40 * 0.25
            Assert.Equal(0.5f / 3, props.TimeBetweenStrikes, 4);      // averaging: (0.2 + 0.2 + 0.1) / 3
            Assert.Equal(11f / 3, props.MaxContinuousCastTime, 4);    // (3 + 5 + 3) / 3
            Assert.Same(clip, props.CastAudio.GetClip());             // audio: the first element's

            // a property kept from merging stays the first element's; a colour mixed with itself (through Lab) stays the same
            var twice = new FastAccessPropertyList(PropertyList.MergeElements(Lists("Projectile", "Projectile"), new List<PropertyName> { PropertyName.DAMAGE }));
            Assert.Equal(10, twice.Damage);
            Color tint = twice.Tint.Primary;
            // The sum of the absolute channel differences must stay under 0.02 of the expected
            // colour (1, 0.3, 0).
            Assert.True(Mathf.Abs(tint.r - 1) + Mathf.Abs(tint.g - 0.3f) + Mathf.Abs(tint.b) < 0.02f, "mixed " + tint);

            // merging leaves the merged property as it was: merging it again gives the same
            List<PropertyList> pair = Lists("Projectile", "Shield");
            PropertyType damage = pair[0].Get<PropertyType>(PropertyName.DAMAGE);
            var shield = new List<PropertyType> { pair[1].Get<PropertyType>(PropertyName.DAMAGE) };
            // The result of this first merge is discarded; only its effect on damage matters for
            // the check below.
            damage.Merge(shield);
            var again = new PropertyList();
            again.Add(damage.Merge(shield));
            // A second merge still gives the fresh result, 15 rather than 15 + 10 * 0.5 = 20, so
            // the first merge left damage unchanged.
            Assert.Equal(15, new FastAccessPropertyList(again).Damage); // 10 + 10 * 0.5

            var logs = new List<string>();
            Application.logMessageReceived += (text, stack, type) => logs.Add(text);
            // Asking for the wrong property type returns null and logs the mismatch instead of
            // throwing.
            Assert.Null(merged.Get<NumericAveraging>(PropertyName.DAMAGE));
            Assert.Equal(new[] { "Type mismatch in PropertyList: Requested NumericAveraging, got NumericConverging" }, logs);
        }

        [Fact]
        public void ProjectileHitCastsItsChildBlinkAtTheNearestTargetAndCastingSlowsTheCaster() {
            List<int> damage = Scene(new Vector3(0, 1, 10), "Projectile", "Blink");
            Player();
            Engine.Step();
            var effects = GameObject.Find("Player").GetComponent<PhysicalEffects>();

            Input.SetButton("Cast Spell", true);
            Engine.Step();
            // While the button is held the caster's velocity is scaled to 0.6; one step after
            // release it is back to 1.
            Assert.Equal(0.6f, effects.VelocityMultiplier);
            Input.SetButton("Cast Spell", false);
            Engine.Step();
            Assert.Equal(1f, effects.VelocityMultiplier);

            // One second is long enough for the shot and its Blink child to reach the target at z
            // = 10.
            Engine.Run(1f);
            Assert.Equal(new[] { 16, 12 }, damage); // the shot (Projectile merged with Blink), then the Blink child
        }

        [Fact]
        public void MortarChargedWhileHeldIsLobbedBouncesAndExplodesOnTheTarget() {
            List<int> damage = Scene(new Vector3(0, 1, 6.5f), "Mortar");
            Player();
            Engine.Step();
            Cast(0.5f);
            var shot = Active("Mortar").Single();
            Assert.Equal(7.5f, shot.GetComponent<Rigidbody>().velocity.magnitude, 0); // 0.5 s charge * VELOCITY 15

            bool ricocheted = false;
            // The loop is capped at 120 steps so a shot that never hits ends the test with a
            // failure rather than a hang.
            for (int i = 0; i < 120 && damage.Count == 0; i++) {
                Engine.Step();
                // The ground top is at y = 0 and the collider radius is 0.2, so a centre below
                // 0.25 means the shot is down at the ground.
                ricocheted |= shot.activeSelf && shot.transform.position.y < 0.25f;
            }
            Assert.True(ricocheted, "bounced off the ground once (RICOCHET_COUNT 1) before exploding");
            Assert.False(shot.activeSelf);
            Assert.Equal(5.5f, Active("RED").Single().transform.position.z, 1); // on the target's face: explosion of the secondary tint's closest colour
            Assert.Equal(new[] { 20 }, damage);
        }

        [Fact]
        public void CrescentShotsAlternateTheirCurveAndStrikeWhereTheArcEnds() {
            List<int> damage = Scene(new Vector3(0, 1, 28.65f), "Crescent");
            Ally(new Vector3(0, 0.6f, 5), new Vector3(8, 1.3f, 1));
            Player();
            Engine.Step();
            // Two short taps 0.4 s apart put two shots in flight together, so their opposite
            // curves can be compared.
            Cast(0.05f);
            Engine.Run(0.4f);
            Cast(0.05f);
            Engine.Run(0.2f);
            var shots = Active("Crescent").ToList();
            Assert.True(shots[0].transform.position.x < -1, "first bends out left, curving right");
            Assert.True(shots[1].transform.position.x > 1, "second curves the other way");
            // Both arcs end on the target, and each strike deals 8.
            Engine.Run(1.5f);
            Assert.Equal(new[] { 8, 8 }, damage);
        }

        [Fact]
        public void FlamethrowerParticlesBurnTheTargetWhileHeld() {
            List<int> damage = Scene(new Vector3(0, 1, 4), "Flamethrower");
            foreach (string color in System.Enum.GetNames(typeof(Assets.Scripts.Other.Colors.ClosestColor.ClosestColor)))
                Resources.Load<GameObject>("Magic/Prefabs/Flames/" + color).GetComponent<ParticleSystem>().sendCollisionMessages = true;
            Player();
            Engine.Step();
            Input.SetButton("Cast Spell", true);
            Engine.Run(1.5f);
            Assert.True(damage.Count >= 5, "strikes while held: " + damage.Count);
            Assert.All(damage, d => Assert.Equal(2, d)); // DAMAGE 3 falls off with distance: 3.5 m of RANGE 8
            Input.SetButton("Cast Spell", false);
            // Waiting 1.5 s after release lets particles already in flight land; the count is then
            // taken and must not grow over the next second.
            Engine.Run(1.5f);
            int count = damage.Count;
            Engine.Run(1f);
            Assert.Equal(count, damage.Count);
        }

        [Fact]
        public void ShieldPlacesItsShieldsOnTheGroundInAnArcForTheirLifetime() {
            Scene(new Vector3(20, 1, 20), "Shield");
            Player();
            Engine.Step();
            Cast(0.1f);
            var shields = Active("Shield").Select(s => s.transform.position).OrderBy(p => p.x).ToList();
            Assert.Equal(3, shields.Count); // QUANTITY
            foreach (Vector3 at in shields) {
                Assert.Equal(0f, at.y, 3);                                                     // dropped onto the ground
                // Measured on the horizontal plane from (0, 0.5), so the ground drop on y does not
                // affect the distance.
                Assert.Equal(4f, Vector2.Distance(new Vector2(at.x, at.z), new Vector2(0, 0.5f)), 1); // at RANGE from the caster
            }
            // The shield mesh runs from x = -1 to x = 1, a 2 m width, so neighbours placed edge to
            // edge have centres 2 m apart.
            Assert.Equal(2f, Vector3.Distance(shields[0], shields[1]), 2); // side by side, a shield's width (mesh 2 m) apart
            Assert.Equal(2f, Vector3.Distance(shields[2], shields[1]), 2);
            // 5.5 s is past the shields' lifetime, so none are left active.
            Engine.Run(5.5f);
            Assert.Empty(Active("Shield"));
        }

        [Fact]
        public void BurrowBulgesTheGroundMeshAlongItsPathAndStrikesWhereItSurfaces() {
            List<int> damage = Scene(new Vector3(0, 1, 7.5f), "Burrow");
            var ground = GameObject.Find("Ground");
            var filter = ground.AddComponent<MeshFilter>();
            // A flat 80 m quad of two triangles over the box's top face, starting with 4 vertices.
            filter.sharedMesh = new Mesh {
                vertices = new[] { new Vector3(-40, 0, -40), new Vector3(-40, 0, 40), new Vector3(40, 0, 40), new Vector3(40, 0, -40) },
                triangles = new[] { 0, 1, 2, 0, 2, 3 }
            };
            var bubbles = ground.AddComponent<MeshBubbleManager>();
            bubbles.layermask = ~0;
            bubbles.boundsGrow = 2;
            // The layer mask of all bits lets the bubble manager affect the ground on any layer;
            // the bounds growth and target triangle area shape the subdivision that the assertions
            // below measure.
            bubbles.subdivisionAreaTarget = 0.5f;
            Player();
            // Turns the main camera toward a ground point just short of the target at z = 7.5.
            Camera.main.transform.LookAt(new Vector3(0, 0, 6));
            Engine.Step();
            Cast(0.05f);
            Engine.Run(0.2f);
            // Saved so that the second burrow below can be compared against the first subdivision.
            int subdivided = filter.mesh.vertexCount;
            Assert.True(subdivided > 4, "ground subdivided along the path");
            Assert.True(filter.mesh.vertices.Max(v => v.y) > 0.1f, "ground bulges over the burrower");
            // Capped at 120 steps, as for the mortar, so a missed strike fails instead of looping
            // on.
            for (int i = 0; i < 120 && damage.Count == 0; i++) Engine.Step();
            Assert.Equal(new[] { 15 }, damage);
            Engine.Run(2f);
            // Two seconds after the strike the bubble has sunk and the mesh is the original quad
            // again, with 4 vertices, all at y = 0.
            Assert.Equal(4, filter.mesh.vertexCount); // the original mesh is back once the bubble has sunk
            Assert.Equal(0f, filter.mesh.vertices.Max(v => v.y));

            // a second burrow subdivides the restored mesh afresh, and the original comes back again
            Cast(0.05f);
            Engine.Run(0.2f);
            // The same count as the first time shows the subdivision started again from the
            // 4-vertex quad, not from an already subdivided mesh.
            Assert.Equal(subdivided, filter.mesh.vertexCount);
            Engine.Run(3f);
            Assert.Equal(4, filter.mesh.vertexCount);
        }
    }
}
