/*
 * Covers PlayerSave persistence, an options slider that changes the camera, the network buttons,
 * remote copies of a networked player and two RAIN actions. Each test starts with World, which
 * resets the scene and returns the save file's path. The save tests write through PlayerSave and
 * read values back, sometimes after switching Application.persistentDataPath to force a reload.
 * The network tests work through GUI.QueueClick and TNManager state. The last two build an NPC the
 * same way NpcInteractionTests does, then run a MagicCastControl or TackleAttack action against
 * it.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Behaviours.AI;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.Options.UI;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.Player.Network;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.UI;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Application;
using Assets.Scripts.Other.Options;
using Assets.Scripts.Other.Options.OptionTypes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.UI;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.RainActions;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Serializable.NPC;
using Assets.Scripts.Serializable.NPC.SpellAISystem;
using Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes;
using Assets.Scripts.Serializable.Options;
using Assets.Scripts.Serializable.Options.OptionUITypes;
using Assets.Scripts.Serializable.TeamDamage;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther;
using RAIN.Core;
using RAIN.Representation;
using UnityEngine;
using Xunit;
using Button = Assets.Scripts.Behaviours.UI.Framework.Button;
using Text = Assets.Scripts.Behaviours.UI.Framework.Text;

namespace Tests {
    public class OptionsNetworkTests {

        // A fresh scene with the event system, and saves in a folder of their own.
        private static string World() {
            Scene.New();
            // The save file is the configured "player_save/path" inside the test save folder;
            // tests that never touch the file ignore the return value.
            return Path.Combine(Scene.SaveFolder(), Config.GetString("player_save/path"));
        }

        private static void Skins() {
            // Gives every GUIObject in the scene a new, empty GUISkin. Call it after all GUI
            // objects exist and before the first frame.
            foreach (GUIObject ui in Object.FindObjectsOfType<GUIObject>())
                ui.skin = ScriptableObject.CreateInstance<GUISkin>();
        }

        [Fact]
        public void FreshRunCreatesTheSaveFromTheDefault() {
            string save = World();
            new GameObject("Save Check").AddComponent<RuntimeSaveCheck>();
            // One frame lets RuntimeSaveCheck create the save, which should then carry the
            // configured format version and a field of view of 60.
            Engine.Step();

            Assert.True(File.Exists(save));
            Assert.Equal(Config.GetInt("application/save_format_version"), PlayerSave.GetSaveFileVersion());
            Assert.Equal(60f, PlayerSave.ReadOption<FloatOption, float>(OptionType.FIELD_OF_VIEW));
        }

        [Fact]
        public void ElementSpellAndCustomValueAreReadBackAfterReopening() {
            World();
            Scene.Definitions("Projectile", "Flamethrower");
            PlayerSave.WriteAcquiredElement("Flamethrower", true);
            PlayerSave.WriteSpell(1, new[] { new Element(SpellDefinitions.LoadDefinition("Flamethrower")) });
            PlayerSave.WriteCustom("magic-experience", 75);

            // Another save is opened, then this one again: it is read from its file
            string dir = Application.persistentDataPath;
            Application.SetPersistentDataPath(dir + "-other");
            // Called only so PlayerSave opens the save in the other folder; switching back then
            // forces this folder's save to be opened again.
            PlayerSave.GetSaveFileVersion();
            Application.SetPersistentDataPath(dir);

            // Projectile is expected as well, though only Flamethrower was written here, so it has
            // to come from the save's initial contents.
            Assert.Equal(new[] { "Projectile", "Flamethrower" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));
            Assert.Equal(new[] { "Flamethrower" }, PlayerSave.GetSpellNames()[1]);
            Assert.Equal(75, PlayerSave.ReadCustom<int>("magic-experience"));
        }

        [Fact]
        public void FieldOfViewSetInTheOptionsMenuChangesTheCamera() {
            World();
            var cam = new GameObject("Camera");
            var camera = cam.AddComponent<Camera>();
            cam.AddComponent<FieldOfViewManager>();

            var menu = new GameObject("Options");
            // The menu stays inactive until its panels are set, so OptionsGUIManager starts up
            // with them.
            menu.SetActive(false);
            var list = menu.AddComponent<SelfDrawingItemList>();
            menu.GetComponent<GUITransform>().userDimensions = new Vector2(400, 400);
            var fov = new FloatValue { label = "Field of view", type = OptionType.FIELD_OF_VIEW, min = 40, max = 120 };
            menu.AddComponent<OptionsGUIManager>().panels = new[] {
                new OptionPanel { guiList = list, options = new[] { new OptionProperties { valueType = OptionValueType.FLOAT, floatValue = fov } } }
            };
            menu.SetActive(true);
            Skins();
            Engine.Step();
            // The camera takes the saved default of 60 on the first frame.
            Assert.Equal(60f, camera.fieldOfView);

            // Press on the slider, drag it to 90 and release
            Rect slider = GUI.Drawn.First(c => c.kind == "Slider").rect;
            GUI.QueueValue("Field of view", 90f);
            Event.Queue(EventType.MouseDown, slider.center);
            Engine.Step();
            Event.Queue(EventType.MouseUp, slider.center);
            Engine.Step();

            Assert.Equal(90f, camera.fieldOfView);
            // The new value must reach both the camera and the save.
            Assert.Equal(90f, PlayerSave.ReadOption<FloatOption, float>(OptionType.FIELD_OF_VIEW));
        }

        [Fact]
        public void SaveOfAnotherVersionIsRevertedByRuntimeSaveCheck() {
            string save = World();
            // A save with format version 0 and a custom value, which RuntimeSaveCheck is expected
            // to replace completely.
            File.WriteAllText(save, "<save><save_format_version>0</save_format_version><custom-data><old>1</old></custom-data></save>");
            new GameObject("Save Check").AddComponent<RuntimeSaveCheck>();
            Engine.Step();

            Assert.Equal(Config.GetInt("application/save_format_version"), PlayerSave.GetSaveFileVersion());
            Assert.False(PlayerSave.HasCustom("old"));
        }

        [Fact]
        public void ReadingAnOptionAbsentFromTheSaveRaisesOptionNotFound() {
            World();
            // No RuntimeSaveCheck runs here. The test expects OptionNotFoundException rather than
            // a default value.
            Assert.Throws<OptionNotFoundException>(() => PlayerSave.ReadOption<BooleanOption, bool>(OptionType.FIELD_OF_VIEW));
        }

        private static T Field<T>(string name, string text) where T : MonoBehaviour {
            var go = new GameObject(name);
            go.AddComponent<GUITransform>();
            var field = go.AddComponent<T>();
            // Sets the public "text" field by reflection, so the same helper serves Text and
            // TextField; a type without that field makes GetField return null and the call throw.
            typeof(T).GetField("text").SetValue(field, text);
            return field;
        }

        [Fact]
        public void ConnectButtonReportsFailureThenHostingConnects() {
            World();
            var message = Field<Text>("Message", "");
            // Binding port 0 asks the OS for a free port; stopping the listener leaves nothing
            // listening there, so the first connect attempt must fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var menu = new GameObject("Connect");
            menu.AddComponent<GUITransform>();
            var connect = menu.AddComponent<ConnectToNetwork>();
            connect.bEvent = ButtonEvent.MOUSE_CLICK;
            connect.message = message;
            connect.ipText = Field<TextField>("IP", "127.0.0.1");
            connect.portText = Field<TextField>("Port", freePort.ToString());
            connect.loadingObject = new GameObject("Loading");
            connect.loadingObject.SetActive(false);
            menu.GetComponent<Button>().text = "Connect";
            var host = new GameObject("Host");
            host.AddComponent<GUITransform>();
            var hostNetwork = host.AddComponent<HostNetwork>();
            hostNetwork.bEvent = ButtonEvent.MOUSE_CLICK;
            hostNetwork.portText = connect.portText;
            host.GetComponent<Button>().text = "Host";
            var leave = new GameObject("Leave");
            leave.AddComponent<GUITransform>();
            leave.AddComponent<Button>().text = "Leave";
            leave.AddComponent<DisconnectFromNetwork>().bEvent = ButtonEvent.MOUSE_CLICK;
            Skins();
            Engine.Step();

            // After the click, the button turns into "Cancel" while the attempt runs; one more
            // frame reports the failure with the port number and restores the label.
            GUI.QueueClick("Connect");
            Engine.Step();
            Assert.Equal("Connecting...", message.text);
            Assert.Equal("Cancel", menu.GetComponent<Button>().text);
            Engine.Step();
            Assert.Contains(freePort.ToString(), message.text);
            Assert.False(TNManager.isConnected);
            Assert.Equal("Connect", menu.GetComponent<Button>().text);
            GUI.QueueClick("Connect");
            Engine.Step();
            Assert.Equal("Connecting...", message.text);
            Engine.Step();

            // Host uses the same port field. After two frames the game is expected to be
            // connected, showing "Loading..." and the loading object.
            GUI.QueueClick("Host");
            Engine.Step();
            Engine.Step();
            Assert.True(TNManager.isConnected);
            Assert.Equal("Loading...", message.text);
            Assert.True(connect.loadingObject.activeSelf);

            GUI.QueueClick("Leave");
            Engine.Step();
            Assert.False(TNManager.isConnected);
        }

        private static GameObject NetworkedPlayer(string name, uint uid, int ownerID) {
            var player = new GameObject(name);
            player.SetActive(false);
            // The TNObject's uid and owner are set while the object is inactive, so the added
            // scripts see them when it is enabled.
            var tno = player.AddComponent<TNObject>();
            tno.uid = uid;
            tno.ownerID = ownerID;
            player.AddComponent<MagicCastUserInputNetwork>();
            player.AddComponent<DisableScriptsOnPause>();
            player.AddComponent<PlayerLoadedEventCaller>();
            player.SetActive(true);
            return player;
        }

        [Fact]
        public void RemoteCopyOfAPlayerKeepsOnlyTheScriptsMarkedForIt() {
            World();
            new GameObject("Global").AddComponent<GlobalRequirements>().checkForErrors = false;
            TNet.Player other = TNManager.SimulatePlayerJoin("Other");

            GameObject mine = NetworkedPlayer("Mine", 7, 0);
            // Same uid as "Mine" but owned by the simulated player, so this stands for the remote
            // copy.
            GameObject theirs = NetworkedPlayer("Theirs", 7, other.id);
            Engine.Step();

            Assert.True(mine.GetComponent<PlayerLoadedEventCaller>().enabled);
            Assert.True(mine.GetComponent<DisableScriptsOnPause>().enabled);
            Assert.False(theirs.GetComponent<PlayerLoadedEventCaller>().enabled);
            Assert.False(theirs.GetComponent<DisableScriptsOnPause>().enabled);
            // On the remote copy only MagicCastUserInputNetwork stays enabled, and
            // GlobalRequirements is expected to pick the local player.
            Assert.True(theirs.GetComponent<MagicCastUserInputNetwork>().enabled);
            Assert.Same(mine, GlobalRequirements.Instance.Player);
        }

        [Fact]
        public void MagicCastControlMakesTheNpcCastAtItsTarget() {
            World();
            Scene.SpellServices(Scene.Camera(shake: true));
            Scene.RegisterProjectile();

            // The target stands to the NPC's right, not ahead of it
            var target = new GameObject("Target");
            target.transform.position = new Vector3(10, 1, 0);
            target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            target.AddComponent<EntityHitBox>();
            // Health 1000 on the PLAYER team; with no invincibility after a hit, every hit raises
            // a damaged event.
            var entity = Scene.Entity(target, 1000, EntityTeam.PLAYER);
            entity.invincibilityAfterStruck = 0;
            int hits = 0;
            entity.events.damagedEvents.AddListener(info => hits++);

            var npc = new GameObject("NPC");
            npc.SetActive(false);
            npc.transform.position = new Vector3(0, 1, 0);
            npc.AddComponent<PhysicalEffects>();
            // The NPC's offensive filter names the PLAYER team, which is the team the target is
            // on.
            npc.AddComponent<Magic>().offensiveFilter = new EntityFilter { teams = new[] { EntityTeam.PLAYER } };
            npc.AddComponent<SpellControlAI>().spells = new[] {
                NpcInteractionTests.Spell(AITypeName.DIRECT_AIM, new DirectAim { continuousTimeSource = ContinuousTimeSource.SET_VALUE, setTimeValue = 0.1f })
            };
            npc.SetActive(true);
            Engine.Step();

            var ai = new AI { Body = npc };
            ai.WorkingMemory.SetItem("target", target);
            var action = new MagicCastControl { targetGameObject = new Expression("target"), beginBool = new Expression("true") };
            action.Start(ai);
            // Runs up to 60 action-and-frame pairs and stops at the first damaged event.
            for (int i = 0; i < 60 && hits == 0; i++) {
                action.Execute(ai);
                Engine.Step();
            }

            Assert.True(hits > 0);
        }

        [Fact]
        public void TackleAttackMakesTheJumperEnqueueItsJump() {
            World();
            var npc = new GameObject("Jumper");
            npc.SetActive(false);
            var animator = npc.AddComponent<Animator>();
            var motion = npc.AddComponent<Motion>();
            // The action is started through the "Tackle" mecanim name, with empty start and end
            // effect arrays.
            npc.AddComponent<JumperAI>().action = new ActionProperties {
                mecanimName = "Tackle", motion = motion, startEffects = new EffectSelector[0], endEffects = new EffectSelector[0]
            };
            npc.SetActive(true);
            Engine.Step();

            var ai = new AI { Body = npc };
            var tackle = new TackleAttack {
                targetXpr = new Expression("target"), distanceVelocityXpr = new Expression("8"), angleSnapSpeedXpr = new Expression("5")
            };
            tackle.Start(ai);
            tackle.Execute(ai);

            // A single Execute must already set the animator's "Tackle" bool.
            Assert.True(animator.GetBool("Tackle"));
        }
    }
}
