/*
 * Each test clears the shared Engine state, adds one component to a fresh GameObject, advances
 * simulated time with Engine.Run or Engine.Step, and then checks the outcome: destruction,
 * movement and profiler sections, a private flag, or a child renderer.
 */
using UnityEngine;
using Xunit;

namespace Tests {
    // 001_part's profiler test scripts and 002_part's decal hook-ups, run through the engine stand-in.
    public class SidePartsTests {

        [Fact]
        public void TimedObjectDestructorRemovesItsObjectAfterItsTimeOut() {
            Engine.Reset();
            var go = new GameObject("timed");
            go.AddComponent<TimedObjectDestructor>();
            // The object survives 0.9 s but not 1.1 s in total, which places its timeout between
            // those two times; the overloaded == reports a destroyed GameObject as null.
            Engine.Run(0.9f);
            Assert.True(go != null);
            Engine.Run(0.2f);
            Assert.True(go == null);
        }

        [Fact]
        public void USTestMovesRotatesAndTimesItsSections() {
            Engine.Reset();
            // Benchy keeps its sections in static state, so they are cleared before this test
            // counts them.
            Benchy.Reset();
            var go = new GameObject("us");
            go.AddComponent<USTest>();
            Engine.Run(1.5f);
            Assert.True(go.transform.position.z > 100);
            Assert.True(go.transform.eulerAngles.y > 5);
            Assert.True(Benchy.Sections["Rotation test"].Count > 60);
            Assert.True(Benchy.Sections["HelloWord"].Count >= 1);
        }

        [Fact]
        public void TestUnityScriptStopsWaitingAfterFiveSeconds() {
            Engine.Reset();
            var script = new GameObject("test").AddComponent<TestUnityScript>();
            // The private flag is read by reflection; it is still set at 4.9 s and cleared by 5.2
            // s.
            var waiting = typeof(TestUnityScript).GetField("waitingForTest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Engine.Run(4.9f);
            Assert.True((bool)waiting.GetValue(script));
            Engine.Run(0.3f);
            Assert.False((bool)waiting.GetValue(script));
        }

        [Fact]
        public void DecalsGetTheirMeshRendererChild() {
            Engine.Reset();
            var decals = new GameObject("decals");
            decals.AddComponent<DS_Decals>();
            var skinned = new GameObject("skinned");
            skinned.AddComponent<DS_SkinnedDecals>();
            // One step is enough for both decal components to have created their renderer child.
            Engine.Step();
            Assert.NotNull(decals.GetComponentInChildren<DS_DecalsMeshRenderer>());
            Assert.NotNull(skinned.GetComponentInChildren<DS_SkinnedDecalsMeshRenderer>());
        }
    }
}
