/*
 * Tests the menu, GUI, input and audio behaviours by stepping frames. App builds the application
 * object with GUI and SPELLS audio groups, Gui places GUITransform objects by anchor and size
 * mode, and MenuButton adds a labelled Button whose ButtonAction fires on click. Click queues a
 * click on a control by its text and runs one frame. Heard, FadeAlpha and IconsDrawn then read
 * what is playing or was drawn in that frame from AudioSource state and GUI.Drawn. Tests needing
 * GlobalRequirements start with App; the rest reset the engine directly.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.Environment;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Interaction;
using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Behaviours.Player.Input;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Player.Pickups;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.Spells.SpellBuilding;
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Behaviours.UI;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Behaviours.UI.Menus;
using Assets.Scripts.Behaviours.UI.Other;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.CharacterUtils.EntityAudio;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.UI;
using Assets.Scripts.Serializable.PauseGUI;
using UnityEngine;
using Xunit;
using Button = Assets.Scripts.Behaviours.UI.Framework.Button;
using Image = Assets.Scripts.Behaviours.UI.Framework.Image;

namespace Tests {
    public class MenuTests {
        /// <summary>
        /// A list entry that draws itself. Start records that the list started it, and its icon
        /// texture is named "&lt;name&gt; icon" so drawn icons can be matched by text.
        /// </summary>
        private class Item : Listable, SelfDrawingListable {
            public string name;
            public bool started;
            public string GetName() { return name; }
            public Texture2D GetIcon() { return new Texture2D(1, 1) { name = name + " icon" }; }
            public Color GetIconTint() { return Color.white; }
            public void Start() { started = true; }
            public void Draw() { GUILayout.Label(name); }
        }

        /// <summary>
        /// Records button events and log lines as strings in arrival order, so whole sequences can
        /// be asserted.
        /// </summary>
        private class Observer : ButtonObserver, LoggerObserver {
            public readonly List<string> Seen = new List<string>();
            public void Clicked(Button button) { Seen.Add("click " + button.text); }
            public void MouseEnter(Button button) { Seen.Add("enter " + button.text); }
            public void MouseExit(Button button) { Seen.Add("exit " + button.text); }
            public void UpdateLog(Line line) { Seen.Add(line.GetMessage()); }
        }

        // A fresh scene (event bus) and its application object: global parent, audio manager with GUI and effect groups.
        private static GlobalRequirements App() {
            Scene.New();
            var app = new GameObject("App");
            // The object stays inactive while its components are configured, so GlobalRequirements
            // starts with the audio groups already set.
            app.SetActive(false);
            app.AddComponent<GlobalParent>();
            // The GUI group holds at most 2 clips at once and SPELLS holds 50. No MUSIC group is
            // defined, which the audio test uses to provoke a logged error.
            app.AddComponent<AudioClipManager>().groups = new[] {
                new ClipGroup { name = AudioGroupName.GUI, maxClips = 2 },
                new ClipGroup { name = AudioGroupName.SPELLS, maxClips = 50 }
            };
            var global = app.AddComponent<GlobalRequirements>();
            global.checkForErrors = false;
            app.SetActive(true);
            return global;
        }

        /// <summary>
        /// Screen and object anchors are set to the same value, and the position is always in
        /// pixels whatever mode is passed; mode sets only how the size is read. For example,
        /// BOTTOM_RIGHT with position (-10, -10) puts an object 10 px in from its parent's
        /// bottom-right corner.
        /// </summary>
        private static GUITransform Gui(string name, Transform parent, Anchor anchor, Mode mode, Vector2 position, Vector2 size) {
            var go = new GameObject(name);
            go.transform.parent = parent;
            var t = go.AddComponent<GUITransform>();
            t.screenAnchor = t.objectAnchor = anchor;
            t.positionMode = Mode.PIXEL;
            t.dimensionsMode = mode;
            t.userPosition = position;
            t.userDimensions = size;
            return t;
        }

        /// <summary>
        /// Makes a 100x30 px button at the top left with this label. Its action T runs on mouse
        /// click, and Click reaches it by the same text.
        /// </summary>
        private static T MenuButton<T>(string text) where T : ButtonAction {
            var t = Gui(text, null, Anchor.TOP_LEFT, Mode.PIXEL, Vector2.zero, new Vector2(100, 30));
            var button = t.gameObject.AddComponent<Button>();
            button.text = text;
            button.skin = new GUISkin();
            var action = t.gameObject.AddComponent<T>();
            action.bEvent = ButtonEvent.MOUSE_CLICK;
            return action;
        }

        private static void Click(string text) {
            GUI.QueueClick(text);
            Engine.Step();
        }

        /// <summary>
        /// Returns the names of the clips now playing on any AudioSource in the scene.
        /// </summary>
        private static IEnumerable<string> Heard() {
            return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name);
        }

        private static float FadeAlpha() {
            // This is the alpha of the fader's overlay, taken from the background texture of the
            // one Box drawn this frame. Single fails if no box, or more than one, was drawn.
            return GUI.Drawn.Single(d => d.kind == "Box").style.normal.background.GetPixel(0, 0).a;
        }

        [Fact]
        public void PauseButtonOpensMenuPausesTimeScriptsAndSpinsCameraUntilResumed() {
            App().Player = new GameObject("Player");
            var hud = new GameObject("HUD");
            var menu = new GameObject("Pause Menu");
            var map = new GameObject("Map");
            menu.SetActive(false);
            map.SetActive(false);
            var cam = new GameObject("Camera");
            cam.transform.position = new Vector3(0, 1.5f, -5);
            var orbit = cam.AddComponent<CameraOrbit>();
            var look = cam.AddComponent<CameraOrbitUserInput>();
            // While paused, each frame turns the orbit's yaw by spinSpeed.x, which is 5 here.
            cam.AddComponent<CameraOrbitSpinWhilePaused>().spinSpeed = new Vector2(5, 0);
            // Only the look-input script is switched off during a pause; the orbit itself keeps
            // running so it can spin.
            cam.AddComponent<DisableScriptsOnPause>().scripts = new MonoBehaviour[] { look };
            var manager = new GameObject("Pause GUI").AddComponent<PauseGUIManager>();
            manager.defaultScene = hud;
            // Pause is a toggle: the same button opens and closes the menu, and time slows to 0.25
            // rather than stopping. Map uses HOLD.
            manager.scenes = new[] {
                new GUIScene { openButtons = new[] { "Pause" }, closeButtons = new[] { "Pause" }, sceneObject = menu, pauseTimeScale = 0.25f },
                new GUIScene { openButtons = new[] { "Map" }, closeButtons = new[] { "Map" }, switchMode = SwitchMode.HOLD, sceneObject = map }
            };
            Engine.Step();

            Input.SetButton("Pause", true);
            Engine.Step();
            Input.SetButton("Pause", false);
            // The menu opened on the press and stays open after release, because a toggle scene
            // ignores the release.
            Engine.Step();
            Assert.Equal(0.25f, Time.timeScale);
            Assert.True(menu.activeSelf && !hud.activeSelf && !look.enabled);
            float yaw = orbit.look.x;
            Engine.Step();
            // With the menu open, one frame turns the yaw by exactly 5, give or take 0.001.
            Assert.Equal(5f, orbit.look.x - yaw, 3);

            Input.SetButton("Pause", true);
            // A second press closes the menu at once, without waiting for a release.
            Engine.Step();
            Assert.Equal(1f, Time.timeScale);
            Assert.True(!menu.activeSelf && hud.activeSelf && look.enabled);
            yaw = orbit.look.x;
            Engine.Step();
            // DeltaAngle measures the change across the 360° wrap, so a result of 0 shows the spin
            // stopped on resume.
            Assert.Equal(0f, Mathf.DeltaAngle(yaw, orbit.look.x), 2);

            // HOLD: open while the button is held, closed on release
            Input.SetButton("Map", true);
            // While the button is held, the map stays open and the game stays paused.
            Engine.Run(0.5f);
            Assert.True(map.activeSelf && Pause.IsPaused);
            Input.SetButton("Map", false);
            Engine.Step();
            Assert.True(!map.activeSelf && !Pause.IsPaused && hud.activeSelf);

            // A menu button's SetGameState action
            var state = MenuButton<SetGameState>("Pause Game");
            Engine.Step();
            Click("Pause Game");
            // Pausing through SetGameState sets timeScale to 1e-10 rather than 0, and it switches
            // off the look script as the pause menu does.
            Assert.Equal(1e-10f, Time.timeScale);
            Assert.False(look.enabled);
            // The same button now resumes. The action reads its state field when clicked, so
            // changing it after setup takes effect.
            state.state = GameState.RESUME;
            Click("Pause Game");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(look.enabled);
        }

        [Fact]
        public void GuiTransformPlacesButtonByAnchorsAndButtonRunsClickAndHoverActions() {
            Engine.Reset();
            Transform panel = Gui("Panel", null, Anchor.CENTER, Mode.RATIO, Vector2.zero, new Vector2(0.5f, 0.5f)).transform;
            GUITransform play = Gui("Play", panel, Anchor.BOTTOM_RIGHT, Mode.RATIO, new Vector2(-10, -10), new Vector2(0.5f, 0.2f));
            var button = play.gameObject.AddComponent<Button>();
            button.text = "Play";
            button.skin = new GUISkin();
            var observer = new Observer();
            // There is one Subject per event, all reporting to the same observer, so one list
            // captures enter, click and exit in the order they happen.
            foreach (ButtonEvent e in new[] { ButtonEvent.MOUSE_CLICK, ButtonEvent.MOUSE_ENTER, ButtonEvent.MOUSE_EXIT }) {
                var subject = play.gameObject.AddComponent<Subject>();
                subject.bEvent = e;
                subject.AddObserver(observer);
            }
            // The mouse starts well outside the button, so the later move onto it raises an enter.
            Input.mousePosition = new Vector3(10, 10);
            Engine.Run(0.05f);

            // panel: half the screen, centred (320,180 640x360); button: half its width, 20% of its height, 10 px in from its bottom right
            Assert.Equal(new Rect(630, 458, 320, 72), GUI.Drawn.Single(d => d.text == "Play").rect);

            // Screen y 220 is GUI y 720 - 220 = 500. The point (700, 500) lies inside the button's
            // rect of x 630..950 and y 458..530.
            Input.mousePosition = new Vector3(700, 720 - 500); // screen y is up
            Engine.Step();
            Click("Play");
            // Moving back outside raises the exit.
            Input.mousePosition = new Vector3(10, 10);
            Engine.Step();
            Assert.Equal(new[] { "enter Play", "click Play", "exit Play" }, observer.Seen);
        }

        [Fact]
        public void ItemListKeepsToMaxItemsAndMovesTheClickedItemToAnotherList() {
            Engine.Reset();
            var elements = Gui("Elements", null, Anchor.TOP_LEFT, Mode.PIXEL, new Vector2(100, 100), new Vector2(200, 100))
                .gameObject.AddComponent<ItemList>();
            // Once three items are in, a fourth add is refused and plays tooManyItemsAudio.
            elements.maxItems = 3;
            elements.clickAudio = new AudioClip("click", 1);
            elements.tooManyItemsAudio = new AudioClip("buzz", 1);
            var spell = new GameObject("Spell").AddComponent<ItemList>();
            // With both flags set, a clicked item is removed from elements and added to spell.
            var mover = elements.gameObject.AddComponent<ItemListMover>();
            mover.from = elements;
            mover.to = spell;
            mover.shouldAdd = mover.shouldRemove = true;
            var scores = Gui("Scores", null, Anchor.TOP_LEFT, Mode.PIXEL, new Vector2(400, 100), new Vector2(300, 400))
                .gameObject.AddComponent<SelfDrawingItemList>();
            var first = new Item { name = "First" };
            scores.AddObject(first);
            scores.AddObject(new Item { name = "Second" });
            foreach (string name in new[] { "Fire", "Water", "Earth", "Air" })
                elements.AddObject(new Item { name = name });
            Assert.Equal(3, elements.Count());
            // Air was refused and only the buzz is playing; adds within the limit make no sound.
            Assert.Equal(new[] { "buzz" }, Heard());
            Engine.Step();

            // 50 px items, 5 px apart, scrolled inside the list's rect; buttons beside their icons
            Assert.Equal(new Rect(150, 155, 150, 50), GUI.Drawn.Single(d => d.text == "Water").rect);
            // Water is the second item, so y = 100 + 50 + 5 = 155. Its 50 px icon sits at the
            // list's left edge (x 100), and its button takes the remaining 200 - 50 = 150 px
            // starting at x 150.
            Assert.Equal(new Rect(100, 155, 50, 50), GUI.Drawn.Single(d => d.text == "Water icon").rect);
            Rect firstRect = GUI.Drawn.Single(d => d.text == "First").rect, secondRect = GUI.Drawn.Single(d => d.text == "Second").rect;
            // The self-drawing list starts each entry and draws the first at its own top-left.
            // Later entries go below it, within the list's 400 px height, which ends at y 500.
            Assert.True(first.started);
            Assert.Equal(new Vector2(400, 100), firstRect.position);
            Assert.True(secondRect.y > firstRect.yMax && secondRect.yMax < 500);

            // Clicking Water moves it through the mover and plays the list's click clip.
            Click("Water");
            Assert.Equal(new[] { "Fire", "Earth" }, Names(elements));
            Assert.Equal(new[] { "Water" }, Names(spell));
            Assert.Contains("click", Heard());

            spell.maxItems = 1; // a full list refuses the item, so it stays
            Click("Earth");
            Assert.Equal(new[] { "Fire", "Earth" }, Names(elements));
            // Fire, at index 0, is removed, and the selection lands on Earth.
            elements.RemoveObject(0);
            Assert.Equal("Earth", elements.GetSelected().GetName());
        }

        /// <summary>
        /// Reads the names through the list's own enumerator, in list order.
        /// </summary>
        private static IEnumerable<string> Names(ItemList list) {
            var names = new List<string>();
            using (IEnumerator<Listable> e = list.GetEnumerator())
                while (e.MoveNext()) names.Add(e.Current.GetName());
            return names;
        }

        [Fact]
        public void TextFieldKeepsOnlyInputItsRegexesAllow() {
            Engine.Reset();
            var name = Gui("Name", null, Anchor.TOP_LEFT, Mode.PIXEL, Vector2.zero, new Vector2(200, 30)).gameObject.AddComponent<TextField>();
            name.skin = new GUISkin();
            name.text = "Bob";
            name.useAllowRegex = true;
            // ^\w*$ accepts text only if every character is a word character, so "Bob!" is refused
            // and the text stays "Bob".
            name.allowRegex = @"^\w*$";
            Engine.Step();

            GUI.QueueValue("Bob", "Bob!");
            Engine.Step();
            Assert.Equal("Bob", name.text);
            GUI.QueueValue("Bob", "Bobby");
            Engine.Step();
            Assert.Equal("Bobby", name.text);

            name.useAllowRegex = false;
            name.useBanRegex = true;
            // The ban regex refuses any text that contains a digit, so "R2D2" is dropped.
            name.banRegex = @"\d";
            GUI.QueueValue("Bobby", "R2D2");
            Engine.Step();
            Assert.Equal("Bobby", name.text);

            name.useBanRegex = false;
            name.useAllowRegex = true;
            name.allowRegex = @"\w"; // each character must be allowed; an empty field is
            // The space in "Bob by" does not match \w, so the whole change is dropped.
            GUI.QueueValue("Bobby", "Bob by");
            Engine.Step();
            Assert.Equal("Bobby", name.text);
            GUI.QueueValue("Bobby", "");
            Engine.Step();
            Assert.Equal("", name.text);
        }

        [Fact]
        public void MenuButtonsSwitchMenusWithFadeShowMessagePlaySoundAndLoadScene() {
            App();
            var fader = new GameObject("Fader").AddComponent<ScreenTransitioner>();
            // Each transition value maps to a target alpha and speed. TRANSITION and
            // MENU_TRANSITION_IN fade to full black (1), while NORMAL and MENU_TRANSITION_OUT
            // clear it (0).
            fader.maps = new[] {
                new TransitionMap { transition = TransitionValue.NORMAL, value = 0, speed = 10 },
                new TransitionMap { transition = TransitionValue.TRANSITION, value = 1, speed = 10 },
                new TransitionMap { transition = TransitionValue.MENU_TRANSITION_IN, value = 1, speed = 10 },
                new TransitionMap { transition = TransitionValue.MENU_TRANSITION_OUT, value = 0, speed = 10 }
            };
            fader.startTransition = 0;
            var main = new GameObject("Main Menu");
            var options = new GameObject("Options Menu");
            options.SetActive(false);
            // The Options button swaps menus, activating Options and deactivating Main. The
            // asserts below show the swap waits for the fade.
            var swap = MenuButton<GameObjectActivity>("Options");
            swap.activate = new[] { options };
            swap.deactivate = new[] { main };
            var message = MenuButton<DisplayMessage>("Credits");
            message.message = "Made by horses";
            message.displayTime = 1;
            message.skin = new GUISkin();
            var beep = MenuButton<PlayAudio>("Beep");
            beep.clip = new AudioClip("beep", 5);
            MenuButton<ChangeScene>("Play").sceneIndex = 2;
            var music = new GameObject("Music").AddComponent<PlayAudio>();
            music.clip = new AudioClip("theme", 60);
            // ActionOnPlay runs its actions at start-up, so the theme plays on the first frame
            // without any click.
            new GameObject("On Play").AddComponent<ActionOnPlay>().actions = new ButtonAction[] { music };
            Engine.Step();
            Assert.Equal(new[] { "theme" }, Heard());

            Click("Options");
            Engine.Run(0.2f);
            Assert.True(main.activeSelf && !options.activeSelf); // still fading in
            Engine.Run(1.5f);
            Assert.True(!main.activeSelf && options.activeSelf);

            Click("Credits");
            Assert.Contains(GUI.Drawn, d => d.text == "Made by horses");
            // displayTime is 1, so the message is gone 1.2 s after the click.
            Engine.Run(1.2f);
            Assert.DoesNotContain(GUI.Drawn, d => d.text == "Made by horses");

            Click("Beep");
            Assert.Contains("beep", Heard());

            Click("Play");
            Engine.Step();
            Assert.Equal(2, Application.loadedLevel);
            Assert.Equal(1f, FadeAlpha(), 3); // blacked out at once
        }

        [Fact]
        public void ExitQuitsAndOpenUrlWaitsForQuitUnlessPressedTwice() {
            App();
            var site = MenuButton<OpenURL>("Website");
            site.URL = "http://horse.example";
            // With waitForExit set, the URL is held back until quit: an "URL Loader - On Quit"
            // object keeps it pending.
            site.waitForExit = true;
            MenuButton<Exit>("Quit");
            Engine.Step();

            Click("Website");
            Assert.Empty(Application.OpenedURLs);
            Assert.NotNull(GameObject.Find("URL Loader - On Quit"));
            // A second press opens the URL at once and removes the pending loader.
            Click("Website");
            Assert.Equal(new[] { site.URL }, Application.OpenedURLs);
            Assert.Null(GameObject.Find("URL Loader - On Quit"));

            site.waitForExit = true;
            // The URL is deferred again and then Quit is pressed. Quitting opens the pending URL,
            // so it now appears twice.
            Click("Website");
            Click("Quit");
            Assert.True(Application.QuitRequested);
            Assert.Equal(new[] { site.URL, site.URL }, Application.OpenedURLs);
        }

        [Fact]
        public void ScreenFadeRunsOnUnscaledTimeCallsBackAndReturnsToNormal() {
            Scene.New();
            var fader = new GameObject("Fader").AddComponent<ScreenTransitioner>();
            fader.maps = new[] {
                new TransitionMap { transition = TransitionValue.NORMAL, value = 0, speed = 5 },
                new TransitionMap { transition = TransitionValue.TRANSITION, value = 1, speed = 5 }
            };
            var errors = new List<string>();
            // Logged messages are collected so the missing-mapping error can be checked at the
            // end.
            Application.logMessageReceived += (text, trace, type) => errors.Add(text);
            Engine.Step();
            float alpha = FadeAlpha();
            // On the first frame the screen is fading in from black, so alpha is just below 1.
            Assert.True(alpha > 0.8f && alpha < 1f, "fading in from black: " + alpha);
            // The overlay box covers the whole 1280x720 screen.
            Assert.Equal(new Rect(0, 0, 1280, 720), GUI.Drawn.Single(d => d.kind == "Box").rect);
            Engine.Run(2.5f);
            Assert.Equal(0f, FadeAlpha(), 2);

            // A timeScale of 0 stops scaled time. The fade still advancing below shows it runs on
            // unscaled time.
            Time.timeScale = 0;
            int done = 0;
            EventManager.Trigger(new ScreenTransition(TransitionValue.TRANSITION, false, () => done++, true));
            Engine.Run(0.5f);
            // After 0.5 s the screen is nearly black, but the callback has not run yet.
            Assert.True(FadeAlpha() > 0.8f && done == 0);
            Engine.Run(1.5f);
            // The callback runs exactly once after the fade completes, and the screen then clears
            // back to NORMAL.
            Assert.Equal(1, done);
            Engine.Run(2.5f);
            Assert.Equal(0f, FadeAlpha(), 2);

            // MENU_FOCUS has no map, so the fader logs an error instead of fading.
            EventManager.Trigger(new ScreenTransition(TransitionValue.MENU_FOCUS, true));
            Assert.Contains("No mapping for transition value: MENU_FOCUS", errors);
        }

        [Fact]
        public void BackgroundQuadFillsTheViewportKeepingTextureAspect() {
            Engine.Reset();
            var cam = new GameObject("Menu Camera").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            var effects = new GameObject("Effects Camera").AddComponent<EffectsCam>();
            effects.transform.position = new Vector3(5, 5, -20);
            var quad = new GameObject("Background");
            // The texture is 200x100, a 2:1 aspect, so the quad's height must come out as half its
            // width.
            quad.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(200, 100);
            var background = quad.AddComponent<Background>();
            background.cam = cam;
            background.effects = effects;

            foreach (int width in new[] { 1280, 960 }) {
                Screen.SetResolution(width, 720, false);
                Engine.Step();
                Vector3 scale = quad.transform.localScale;
                // At both widths the quad's left edge maps to screen x 0 and its right edge to the
                // screen width, so it fills the viewport horizontally.
                Assert.Equal(0f, cam.WorldToScreenPoint(new Vector3(-scale.x / 2, 0)).x, 1);
                Assert.Equal(width, cam.WorldToScreenPoint(new Vector3(scale.x / 2, 0)).x, 1);
                Assert.Equal(scale.x / 2, scale.y, 4);
                // The effects camera moves in x and y onto the quad's centre and keeps its own z
                // of -20.
                Assert.Equal(new Vector3(0, 0, -20), effects.transform.position); // framed on the quad
                // An orthographic size of half the quad's height frames the quad exactly from top
                // to bottom.
                Assert.Equal(scale.y / 2, effects.GetComponent<Camera>().orthographicSize, 4);
            }
            quad.transform.position = new Vector3(0, 0, 5); // deeper: fills the width there too
            Screen.SetResolution(1280, 720, false);
            Engine.Step();
            Assert.Equal(0f, cam.WorldToScreenPoint(new Vector3(-quad.transform.localScale.x / 2, 0, 5)).x, 1);
            Assert.Equal(1280f, cam.WorldToScreenPoint(new Vector3(quad.transform.localScale.x / 2, 0, 5)).x, 1);
        }
    
        // The game's elements, as SpellDefinitions holds them; plays go into a fresh save.
        private static void Elements(params string[] names) {
            Scene.FreshSave();
            Scene.Definitions(names);
        }

        [Fact]
        public void LoadedSpellsShowTheirElementIconsAndNumberKeysOrAxisSelectASlot() {
            App().playerHUD = new GameObject("HUD").transform;
            Scene.MainCamera(name: "Camera");
            Scene.RegisterExplosions();
            // Each prefab is registered under its controller name minus "Controller", for example
            // Magic/Prefabs/Shield.
            foreach (System.Type type in new[] { typeof(ShieldController), typeof(BlinkController), typeof(CrescentController) }) {
                var prefab = new GameObject(type.Name, typeof(MeshRenderer), typeof(MeshFilter), type);
                Resources.Register("Magic/Prefabs/" + type.Name.Replace("Controller", ""), prefab);
            }
            Elements("Shield", "Blink", "Crescent");
            foreach (string name in new[] { "Shield", "Blink", "Crescent" })
                PlayerSave.WriteAcquiredElement(name, true);
            // Slot 0 holds Shield and Blink, and slot 1 holds Crescent alone.
            PlayerSave.WriteSpell(0, new[] { "Shield", "Blink" }.Select(n => new Element(SpellDefinitions.LoadDefinition(n))).ToArray());
            PlayerSave.WriteSpell(1, new[] { new Element(SpellDefinitions.LoadDefinition("Crescent")) });

            var player = new GameObject("Player");
            player.SetActive(false);
            // The icon prefab is anchored bottom left and set 10 px right and 10 px up from that
            // corner; the negative y moves it inward.
            var icon = Gui("Icon", null, Anchor.BOTTOM_LEFT, Mode.PIXEL, new Vector2(10, -10), new Vector2(50, 50));
            icon.gameObject.AddComponent<Image>().skin = new GUISkin();
            player.AddComponent<MagicGUI>().iconPrefab = icon.gameObject;
            var control = player.AddComponent<MagicControl>();
            control.selectSpellUpAudio = new AudioClip("up", 1);
            control.selectSpellDownAudio = new AudioClip("down", 1);
            player.AddComponent<SpellLoader>();
            player.AddComponent<MagicUserInput>();
            player.SetActive(true);
            // The spells load and slot 0 is selected within these first frames.
            Engine.Run(0.05f);

            // two icon slots under the HUD, spaced along x, showing spell 1's elements
            Assert.Equal(new[] { "Shield", "Blink" }, IconsDrawn().Select(d => d.text));
            Assert.True(IconsDrawn()[1].rect.x > IconsDrawn()[0].rect.xMax);

            // The Alpha2 key picks slot index 1, because key numbers start at 1 while indices
            // start at 0.
            Input.SetKey(KeyCode.Alpha2, true);
            Engine.Step();
            Engine.Step();
            Assert.Equal(1, control.GetCurrentSpellNum());
            Assert.Equal(new[] { "Crescent" }, IconsDrawn().Select(d => d.text));
            // Moving to a higher slot plays selectSpellUpAudio.
            Assert.Equal(new[] { "up" }, Heard());

            // A negative Spell Select axis steps back to slot 0 and plays selectSpellDownAudio.
            Input.SetAxis("Spell Select", -1);
            Engine.Run(0.2f);
            Assert.Equal(0, control.GetCurrentSpellNum());
            Assert.Equal(2, IconsDrawn().Count);
            Assert.Contains("down", Heard());
        }

        private static List<GUI.DrawnControl> IconsDrawn() {
            return GUI.Drawn.Where(d => d.kind == "Texture").ToList();
        }

        [Fact]
        public void ExperienceOrbFliesToPlayerAndUnlocksNextElementWhenItsCostIsReached() {
            GlobalRequirements global = App();
            Elements("Projectile", "Flamethrower", "Shield", "Mortar", "Beam");
            global.nextElementPreview = new GameObject("Preview").AddComponent<UnityEngine.UI.Image>();
            var fill = new GameObject("Progress").AddComponent<UnityEngine.UI.Image>();
            global.nextElementProgress = fill.gameObject.AddComponent<RadialGUI>();
            global.elementAcquiredPopup = new GameObject("New Element!");
            global.elementAcquiredPopup.SetActive(false);
            var player = new GameObject("Player");
            var tracker = player.AddComponent<PlayerExperienceTracker>();
            tracker.completedIcon = new Texture2D(4, 4) { name = "All done" };
            tracker.allowCheats = true;

            var orb = new GameObject("Orb");
            orb.transform.position = new Vector3(0, 0, 10);
            var goober = orb.AddComponent<Goober>();
            goober.moveSpeed = 10;
            goober.turnSpeed = 20;
            // The orb stays put for one second after Activate before it starts flying.
            goober.onEnableCooldown = 1;
            var add = orb.AddComponent<AddExperience>();
            add.amount = 60;
            // Acquiring the orb triggers AddExperience, which adds 60.
            goober.onAcquire.AddListener(add.Trigger);
            Engine.Step();
            // The preview starts at Flamethrower, even though Projectile is the first definition.
            Assert.Equal("Flamethrower", global.nextElementPreview.sprite.name);
            Assert.Equal(0f, fill.fillAmount);

            goober.Activate(player);
            Engine.Run(0.9f);
            Assert.Equal(new Vector3(0, 0, 10), orb.transform.position); // cooling down
            // Three more seconds cover the 10 m flight at moveSpeed 10 and the acquire.
            Engine.Run(3f);
            Assert.Equal(60, PlayerSave.ReadCustom<int>("magic-experience"));
            Assert.Equal(new[] { "Flamethrower" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));
            Assert.True(global.elementAcquiredPopup.activeSelf);
            Assert.Equal("Shield", global.nextElementPreview.sprite.name);
            // The progress ring shows 0.1 toward Shield.
            Assert.Equal(0.1f, fill.fillAmount, 4);
            tracker.AddExperience(240); // past Shield and Mortar at once
            Assert.Equal(new[] { "Flamethrower", "Shield", "Mortar" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));

            // Because allowCheats is set, the L key unlocks the remaining element, Beam.
            Input.SetKey(KeyCode.L, true);
            Engine.Step();
            Assert.Equal(new[] { "Flamethrower", "Shield", "Mortar", "Beam" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));
            // With every element owned, the preview shows completedIcon and the ring is full.
            Assert.Equal("All done", global.nextElementPreview.sprite.name);
            Assert.Equal(1f, fill.fillAmount);
        }

        [Fact]
        public void ElementPickupHidesWhenOwnedElseShowsIconAndGivesElement() {
            App();
            Elements("Projectile", "Beam");
            PlayerSave.WriteAcquiredElement("Projectile", true);
            var builder = new GameObject("Spell Builder").AddComponent<SpellBuildManager>();
            builder.elementPanel = new GameObject("Elements").AddComponent<ItemList>();
            // The build and spell panels share a single list here.
            builder.buildPanel = builder.spellPanel = new GameObject("Build").AddComponent<ItemList>();
            builder.spellButton = builder.gameObject.AddComponent<Subject>();
            ElementPickup Pickup(string element) {
                var go = new GameObject(element + " Pickup");
                go.AddComponent<MeshRenderer>();
                var pickup = go.AddComponent<ElementPickup>();
                pickup.element = SpellDefinitions.LoadDefinition(element);
                pickup.spellBuilder = builder;
                return pickup;
            }
            ElementPickup owned = Pickup("Projectile"), beam = Pickup("Beam");
            Engine.Step();
            // Projectile is already owned, so its pickup hides itself when it starts.
            Assert.False(owned.gameObject.activeSelf);
            // The Beam pickup shows Beam's icon as its material texture.
            Assert.Equal("Beam", beam.GetComponent<MeshRenderer>().material.mainTexture.name);

            // A temporary element is added to the element panel but not written to the save.
            beam.temporaryElement = true;
            beam.Trigger();
            Assert.Equal(new[] { "Projectile", "Beam" }, Names(builder.elementPanel));
            Assert.Equal(new[] { "Projectile" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));

            beam.temporaryElement = false;
            // A permanent pickup writes Beam to the save. The panel, rebuilt from the save, lists
            // Beam once rather than twice.
            beam.Trigger();
            Assert.Equal(new[] { "Projectile", "Beam" }, PlayerSave.GetAcquiredElements().Select(e => e.GetName()));
            Assert.Equal(new[] { "Projectile", "Beam" }, Names(builder.elementPanel)); // rebuilt from the save
        }

        [Fact]
        public void AudioGroupsLimitPlaysAndReuseFinishedSources() {
            App();
            var observer = new Observer();
            Logger.AddObserver(observer);
            Engine.Step();
            AudioClipManager audio = GlobalRequirements.Instance.AudioManager;
            var click = new AudioClip("click", 0.3f);
            // This is a 0.3 s clip at its own volume of 0.5, played through the GUI group, which
            // holds 2 clips at once.
            var tuple = new ClipTuple { group = AudioGroupName.GUI, clip = click, settings = new AProps { Volume = 0.5f } };

            AudioSource first = tuple.Use2D();
            Assert.Null(tuple.Use2D()); // same clip again within minimumTimeDifference
            Engine.Run(0.1f);
            // After 0.1 s the same clip is accepted again, so the GUI group is now full with 2
            // playing.
            Assert.NotNull(audio.PlayClip2D(click, AudioGroupName.GUI, new AProps()));
            Engine.Run(0.1f);
            Assert.Null(audio.PlayClip2D(click, AudioGroupName.GUI, new AProps())); // group holds 2
            // mandatory overrides the group's limit.
            Assert.NotNull(audio.PlayClip2D(click, AudioGroupName.GUI, new AProps { mandatory = true }));
            // 2D plays share a single "2D Audio Player" object, each on its own AudioSource.
            Assert.Equal("2D Audio Player", first.gameObject.name);

            // Group volume multiplies each source's own volume: 0.2 × 0.5 = 0.1.
            audio.SetGroupVolume(AudioGroupName.GUI, 0.2f, true);
            Assert.Equal(0.2f * 0.5f, first.volume, 4); // keeps its own volume
            Engine.Run(1f);
            // After another second all three 0.3 s plays have ended. Use2D hands back the first
            // source rather than adding a fourth, so the object still holds three.
            Assert.Same(first, tuple.Use2D()); // finished sources are reused
            Assert.Equal(0.2f * 0.5f, first.volume, 4);
            Assert.Equal(3, first.gameObject.GetComponents<AudioSource>().Length);

            // App defined no MUSIC group, so the play returns null and the Logger reports the
            // missing group by name.
            Assert.Null(audio.PlayClip2D(new AudioClip("song", 1), AudioGroupName.MUSIC, new AProps()));
            Logger.RemoveObserver(observer);
            Assert.Contains("Audio clip group was not defined in inspector array: MUSIC", observer.Seen);
        }

        [Fact]
        public void EntityGroupPlaysThroughSurrogateThatOutlivesTheEntity() {
            App();
            Engine.Step();
            var goblin = new GameObject("Goblin");
            goblin.transform.position = new Vector3(3, 0, 4);
            var group = new EntityAudioGroup {
                clipGroupName = AudioGroupName.SPELLS, clips = new[] { new AudioClip("grunt", 2) }, settings = new AProps(), useSurrogate = true
            };
            // useSurrogate plays from a separate object placed at the goblin's position under
            // Audio Surrogates. Destroying the goblin therefore does not stop the 2 s grunt.
            new GroupPlayer(group).PlayOnce(goblin);
            Object.Destroy(goblin);
            Engine.Run(1f);

            // Single confirms the surrogate's source is the only one in the scene.
            AudioSource source = Object.FindObjectsOfType<AudioSource>().Single();
            Assert.True(source.isPlaying);
            Assert.Equal("Audio Surrogates", source.transform.parent.name);
            Assert.Equal(new Vector3(3, 0, 4), source.transform.position);
        }

        [Fact]
        public void RandomClipPlayerNeverRepeatsRecentClipsAndPausesEveryFewPlays() {
            App();
            var speaker = new GameObject("Speaker");
            var player = speaker.AddComponent<RandomAudioClipPlayer>();
            player.enable = true;
            // A clip plays every 0.5 s, a 2 s pause follows every 3 plays, and no clip repeats
            // within 2 plays.
            player.playNextClip = PlayMode.AFTER_X_SECONDS;
            player.afterSecondsInterval = 0.5f;
            player.autoPauseEveryXPlays = 3;
            player.autoPauseTime = 2;
            player.minClipsBetweenRepeats = 2;
            player.group = AudioGroupName.SPELLS;
            player.clips = new[] { "a", "b", "c" }.Select(n => new AudioClip(n, 10)).ToArray();

            // Three plays fit into the first 3 s. Each 10 s clip is still playing, so each play
            // adds a new AudioSource.
            Engine.Run(3f);
            Assert.Equal(3, speaker.GetComponents<AudioSource>().Length);
            Engine.Run(1.7f);
            string[] played = speaker.GetComponents<AudioSource>().Select(s => s.clip.name).ToArray();
            Assert.Equal(6, played.Length);
            // With three clips and two plays required between repeats, the order is forced to
            // cycle every three plays, so play i must equal play i - 3.
            for (int i = 3; i < 6; i++)
                Assert.Equal(played[i - 3], played[i]);
            Assert.Equal(3, played.Take(3).Distinct().Count());

            // Played as each clip ends: waits while disabled, plays once enabled
            var radio = new GameObject("Radio").AddComponent<RandomAudioClipPlayer>();
            radio.playNextClip = PlayMode.WHEN_CLIP_ENDS;
            radio.group = AudioGroupName.SPELLS;
            radio.clips = new[] { new AudioClip("song", 10) };
            // While disabled, the radio plays nothing.
            Engine.Run(0.5f);
            radio.enable = true;
            Engine.Run(0.5f);
            // Once enabled, the 10 s song plays once, and nothing more starts until it ends.
            Assert.Single(radio.GetComponents<AudioSource>());
        }
}
}
