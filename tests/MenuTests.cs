/*
 * Checks the main menu's scene behaviour through key presses, clicks and waits, reading canvases,
 * masks, images and private fields after each step. Menu gets past the splash and waits out the
 * blackout fade, the starting point of several checklist and view tests. Tests that hook static
 * events or the engine's log and URL hooks unhook before asserting, so later tests see no stale
 * handler. One test changes the engine's execution order and removes the entry in a finally block,
 * since that table lives on for the whole process.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SOLNETIA.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The menu: splash, checklist, transitions, cabin views, keybinds, quickbar, pilot cursor, effects, links and scene loads.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Finds an object by name in the running scene and returns its component of type T.
        /// </summary>
        static T C<T>(string name) => Play.Find(name).GetComponent<T>();
        static bool On(string canvas) => C<Canvas>(canvas).enabled;
        static Vector2 At(string name) => ((RectTransform)Play.Find(name).transform).anchoredPosition;
        /// <summary>
        /// Checklist progress reads as the mask's vertical padding: each crossed item takes 11 off,
        /// 110 with none crossed, 99 with one, 11 with all nine.
        /// </summary>
        static float Padding(string mask) => C<RectMask2D>(mask).padding.y;
        /// <summary>
        /// Positions agree within 0.01 units; a failure message prints where the object actually
        /// is.
        /// </summary>
        static void Near(Vector2 expected, string name) => Assert.True((At(name) - expected).magnitude < 0.01f, $"{name} at {At(name)}");

        /// <summary>The game past its launch screen, the blackout done.</summary>
        static void Menu() { Play.Main(); Play.Run("press Space\nwait 1"); }

        [Fact]
        public void AnyKeyButEscapeLeavesTheSplashThroughTheBlackout()
        {
            Play.Main();
            // Escape is not a key that leaves the splash; on the launch screen it opens the pause
            // canvas, as the keybind test shows.
            Play.Run("press Escape");
            Assert.True(On("Splash Canvas"));
            Assert.Equal(MainMenuStateManager.MenuState.LaunchScreen, MainMenuStateManager.Instance.State);
            Play.Run("press Space");
            Assert.False(Play.Find("Splash Canvas").activeSelf);
            Assert.Equal(MainMenuStateManager.MenuState.MenuScreen, MainMenuStateManager.Instance.State);
            // Right after the key the blackout is mid-fade, and the first cabin view waits for it
            // to end.
            Assert.InRange(C<Image>("Blackout").color.a, 0.1f, 0.99f);
            Assert.False(On("Cabin View 1"));
            Play.Run("wait 1");
            Assert.True(On("Cabin View 1"));
            Assert.True(C<Image>("Blackout").color.a < 0.01f);
        }

        [Fact]
        public void F2ReadsTheChecklistItemByItemAndItsCompletionShowsTheMenuButtons()
        {
            Menu();
            // Two ticks and one untick leave one item crossed: 110 less 11 is 99.
            Play.Run("press DownArrow\npress DownArrow\npress UpArrow");
            Assert.Equal(99, Padding("Checklist Crossed Items"));
            // F2 crosses the rest over time: 0.2 s in it is part way and the box has opened below
            // 30 padding.
            Play.Run("press F2\nwait 0.2");
            Assert.InRange(Padding("Checklist Crossed Items"), 11, 99);
            Assert.True(Padding("Checklist Box") < 30);
            Assert.False(On("Menu Buttons Canvas"));
            int completed = 0;
            // Counts only Complete updates, so ticks and unticks along the way add nothing.
            System.Action<UIChecklistEffect.ChecklistUpdateMode> count = m => completed += m == UIChecklistEffect.ChecklistUpdateMode.Complete ? 1 : 0;
            UIChecklistEffect.OnChecklistStateChange += count;
            Play.Run("wait 0.5");
            // Half a second later all nine are crossed, padding 11, and completion has lit the
            // menu buttons.
            Assert.Equal(11, Padding("Checklist Crossed Items"));
            Assert.True(On("Menu Buttons Canvas"));
            Play.Run("wait 0.5\npress DownArrow\npress UpArrow"); // the read stops at its last item: one item unticked is one remaining
            UIChecklistEffect.OnChecklistStateChange -= count;
            // Completion fired once in this window.
            Assert.Equal(1, completed);
            // Reads the private field by name: one unticked item leaves one remaining.
            Assert.Equal(1, SceneKit.Get(C<UIChecklistEffect>("Takeoff Checklist"), "itemsRemaining"));
            // Switching the view hides the menu buttons again.
            Play.Run("press V");
            Assert.False(On("Menu Buttons Canvas"));
            // Two F2 presses 0.1 s apart end with the box padded past 150, far from the under-30
            // of an open read.
            Play.Run("wait 1\npress F2\nwait 0.1\npress F2\nwait 0.3");
            Assert.True(Padding("Checklist Box") > 150);
        }

        [Fact]
        public void F1ReturnsToThePreviousCanvas()
        {
            Menu();
            // V moves from view 1 to view 2 through the blackout, which the one-second wait
            // covers.
            Play.Run("press V\nwait 1");
            Assert.True(On("Cabin View 2") && !On("Cabin View 1"));
            Play.Run("press F1\nwait 1");
            Assert.True(On("Cabin View 1") && !On("Cabin View 2"));
            bool open = C<UIChecklistEffect>("Takeoff Checklist").Get_CL_Opened();
            Play.Run("press V\nwait 1\npress F1 0.05\nwait 1"); // held four frames, it goes back once
            Assert.True(On("Cabin View 1") && !On("Cabin View 2"));
            // Going back leaves the checklist's open state as it was.
            Assert.Equal(open, C<UIChecklistEffect>("Takeoff Checklist").Get_CL_Opened());
        }

        [Fact]
        public void TheLaunchScreenHidesTheMenuButtonsWhicheverStartsFirst()
        {
            Engine.ExecutionOrder[typeof(UISplashScreenCanvas)] = -2; // the splash's Start before the menu buttons' manager's
            try { Play.Main(); }
            finally { Engine.ExecutionOrder.Remove(typeof(UISplashScreenCanvas)); }
            // Even with the splash's Start first, the buttons end hidden on the launch screen.
            Assert.False(On("Menu Buttons Canvas"));
        }

        [Fact]
        public void VSwitchesViewsAndAMinuteIdleHandsThemBackToSwitchingByThemselves()
        {
            Menu();
            Play.Run("press V");
            Assert.Equal("Switching View", C<TextMeshProUGUI>("Checklist Title").text);
            // At 58 s idle the view is still 2; by 61 s the automatic switch has moved on to 3.
            Play.Run("wait 58");
            Assert.True(On("Cabin View 2") && !On("Cabin View 3"));
            Play.Run("wait 3");
            Assert.True(On("Cabin View 3") && !On("Cabin View 2"));
            // The private next-switch time is read back so the wait lands just past it.
            float next = (float)SceneKit.Get(C<UISwitchCabinView>("Cabin Canvas"), "nextAutoSwitchTime");
            // The following automatic switch falls 12 to 45 seconds ahead.
            Assert.InRange(next - Time.time, 12, 45);
            Game.Wait(next - Time.time + 1);
            // The automatic step after view 3 goes to view 1.
            Assert.True(On("Cabin View 1") && !On("Cabin View 3"));
        }

        [Fact]
        public void ACanvasTogglesOnItsKeybindAndHLogsTheInputHistory()
        {
            Play.Main();
            Play.Run("press Escape");
            Assert.True(On("Pause Canvas"));
            var logs = new List<string>();
            // Keeps the message text only, not the level.
            System.Action<string, string> log = (level, text) => logs.Add(text);
            Debug.Logged += log;
            Play.Run("press Escape\npress H");
            Debug.Logged -= log;
            Assert.False(On("Pause Canvas"));
            // The history lists the keys in order, ending with both Escapes and the H.
            Assert.Contains(logs, l => l.StartsWith("Input History: ") && l.EndsWith("Escape, Escape, H"));
        }

        [Fact]
        public void QuickbarMutesTheAmbienceTogglesTheHandAndStartsTheFmc()
        {
            Play.Main();
            // The audio button mutes the ambient source and swaps its icon; a second click puts
            // both back.
            Play.Run("click Audio Button");
            Assert.True(C<AudioSource>("Ambient Audio").mute);
            Assert.Equal("Audio Muted Icon", C<Image>("Audio Button").sprite.name);
            Play.Run("click Audio Button");
            Assert.False(C<AudioSource>("Ambient Audio").mute);
            Assert.Equal("Audio Icon", C<Image>("Audio Button").sprite.name);
            Play.Run("click Pilot Hand Button");
            // The hand button turns the pilot cursor image off, and a second click on again.
            Assert.False(C<Image>("Pilot Cursor").enabled);
            Play.Run("click Pilot Hand Button");
            Assert.True(C<Image>("Pilot Cursor").enabled);

            // The launch runs once till the FMC powers off (a static flag): a new run starts with it down, as a new process would.
            typeof(FMCStarter).GetField("initiatedStartup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            bool launched = false;
            System.Action launch = () => launched = true;
            FMCStarter.OnFMCLaunchStart += launch;
            // With the flag down, the start button raises the launch event.
            Play.Run("click Start Button");
            FMCStarter.OnFMCLaunchStart -= launch;
            Assert.True(launched);
        }

        [Fact]
        public void PilotCursorAndEffectsFollowTheMouseAndTime()
        {
            Play.Main();
            // The spinner's angle is taken before ten seconds of 0.1 s waits.
            float spin = Play.Find("Loading Spinner").transform.eulerAngles.z;
            var shakes = new HashSet<Vector2>();
            var alphas = new List<float>();
            for (int i = 0; i < 100; i++)
            {
                Play.Run("wait 0.1");
                // A set keeps distinct shake offsets only, so a still image would give one.
                shakes.Add(At("Cabin Shake"));
                alphas.Add(C<CanvasGroup>("Press Any Key").alpha);
            }
            float turned = (Play.Find("Loading Spinner").transform.eulerAngles.z - spin + 360) % 360; // 10 s at 180 degrees a second
            // 1800 degrees is five whole turns, so the end angle matches the start within half a
            // degree either side of the wrap.
            Assert.True(turned < 0.5f || turned > 359.5f, $"turned {turned}");
            // The shake visits more than ten places, all within 0.25 horizontally and 0.5
            // vertically.
            Assert.True(shakes.Count > 10 && shakes.All(s => Mathf.Abs(s.x) <= 0.25f && Mathf.Abs(s.y) <= 0.5f));
            // The prompt pulses from under 0.2 to over 0.9 and stays between about 0.1 and 1.
            Assert.True(alphas.Min() < 0.2f && alphas.Max() > 0.9f && alphas.All(a => a > 0.09f && a < 1.01f));
            Play.Run("press F3");
            Assert.False(C<UICabinShake>("Cabin Shake").enabled);

            // Mid-screen the cursor follows the mouse exactly, at half opacity.
            Game.MoveMouse(new Vector3(400, 300, 0));
            Near(new Vector2(400, 300), "Pilot Cursor");
            Assert.Equal(0.5f, C<CanvasGroup>("Pilot Cursor").alpha);
            // The description label sits offset from the mouse: 400 + 160 and 300 - 160.
            Near(new Vector2(560, 140), "Button Description");
            // The cabin image shifts from 960, 540 by the mouse's distance from there, 560 and
            // 240, times 50/2160: about 13 and 5.6 units.
            Near(new Vector2(960 + 560 / 2160f * 50, 540 + 240 / 2160f * 50), "Cabin View 1 Image");
            Assert.NotEqual(0, Play.Find("Cabin View 1 Image").transform.eulerAngles.y);
            Play.Run("down Mouse0");
            // Holding the left button swaps the cursor to its click sprite; releasing swaps it
            // back.
            Assert.Equal("Pilot Hand Click", C<Image>("Pilot Cursor").sprite.name);
            Play.Run("up Mouse0");
            Assert.Equal("Pilot Hand", C<Image>("Pilot Cursor").sprite.name);
            Game.MoveMouse(new Vector3(1800, 1060, 0));
            // Near the top corner x still follows the mouse, y is held at 1000, and the cursor is
            // hidden.
            Near(new Vector2(1800, 1000), "Pilot Cursor");
            Assert.Equal(0, C<CanvasGroup>("Pilot Cursor").alpha);
        }

        [Fact]
        public void LinksOpenAndAReloadKeepsOneGameManagerAndOneMusic()
        {
            Play.Main();
            var urls = new List<string>();
            Application.URLOpened += urls.Add;
            Assert.Throws<System.ArgumentException>(() => Play.Run("click About Us Button")); // held back until the checklist completes
            // Past the splash, F2 and a 0.7 s wait complete the checklist, after which both links
            // open in click order.
            Play.Run("press Space\nwait 1\npress F2\nwait 0.7\nclick About Us Button\nclick Community Button");
            Application.URLOpened -= urls.Add;
            Assert.Equal(new[] { "https://www.flighttraining.example", "https://community.example/discussions/10" }, urls);
            foreach (string name in new[] { "About Us Button", "Community Button", "Main Menu Button" }) // no FMC key is under a menu button
                Assert.False(Physics.Raycast(Camera.main.ScreenPointToRay(Game.ScreenPoint(Play.Find(name))), out _, 999, 1 << FmcScene.KeyLayer), name);

            // References taken before the reload let the test tell survivors from new objects.
            GameObject manager = Play.Find("Game Manager"), music = Play.Find("BGM Audio"), state = Play.Find("Main Menu State");
            // The main menu button can't be clicked yet; after Escape it can.
            Assert.Throws<System.ArgumentException>(() => Play.Run("click Main Menu Button"));
            Assert.True(state);
            Play.Run("press Escape\nclick Main Menu Button\nwait 0.1");
            // A destroyed Unity object compares false, so the old state object is gone after the
            // reload.
            Assert.False(state);
            Assert.NotSame(state, MainMenuStateManager.Instance.gameObject);
            Assert.Same(manager, GameManager.instance.gameObject);
            // A second object named Game Manager exists, but only one carries the component, and
            // the first stays the instance.
            Assert.Equal(2, Engine.Objects.Count(g => g.name == "Game Manager"));
            Assert.Single(Engine.Objects, g => g.GetComponent<GameManager>() != null);
            // The music object carries over and no second one appears.
            Assert.Same(music, BGMAudioManager.instance.gameObject);
            Assert.Single(Engine.Objects, g => g.name == "BGM Audio");
        }

        [Fact]
        public void TransitionModesSwitchToggleAndSetActiveState()
        {
            Play.Main();
            var t = UITransitionBlackoutController.instance;
            Canvas a = C<Canvas>("Cabin View 1"), b = C<Canvas>("Cabin View 2");
            // The assertions fit a as the caller and b as the target.
            t.SetTargetCanvas(a, b);
            (t.targetMode, t.callerMode, t.affectTargetActiveState) = (UITransitionBlackoutController.TransitionMode.Toggle, UITransitionBlackoutController.TransitionMode.SwitchOn, true);
            t.Fire();
            // Straight after Fire, b is still off: the modes apply once the blackout ends.
            Assert.False(b.enabled);
            Play.Run("wait 1");
            // Toggle on the target and SwitchOn on the caller leave both on.
            Assert.True(a.enabled && b.enabled);
            (t.targetMode, t.callerMode) = (UITransitionBlackoutController.TransitionMode.SwitchOff, UITransitionBlackoutController.TransitionMode.Toggle);
            t.Fire();
            Play.Run("wait 1");
            // SwitchOff and Toggle leave both off; with affectTargetActiveState still set, only
            // the target's object is deactivated.
            Assert.False(a.enabled || b.enabled);
            Assert.False(b.gameObject.activeSelf);
            Assert.True(a.gameObject.activeSelf);
        }

        [Fact]
        public void ChecklistCountsItemsWithinItsNineAndCompletesOnlyOnTheMenuScreen()
        {
            Menu();
            Play.Run("press UpArrow");
            // One untick brings the list to none crossed, padding 110.
            Assert.Equal(110, Padding("Checklist Crossed Items"));
            // State is set straight to the launch screen to hold completion back.
            MainMenuStateManager.Instance.State = MainMenuStateManager.MenuState.LaunchScreen;
            // Nine ticks cross every item, 110 less 9 x 11 = 11, yet the buttons stay off.
            for (int i = 0; i < 9; i++) Play.Run("press DownArrow");
            Assert.Equal(11, Padding("Checklist Crossed Items"));
            Assert.False(On("Menu Buttons Canvas"));
            MainMenuStateManager.Instance.State = MainMenuStateManager.MenuState.MenuScreen;
            // Back on the menu screen, an untick and a tick complete it and the buttons light.
            Play.Run("press UpArrow\npress DownArrow");
            Assert.True(On("Menu Buttons Canvas"));
        }
    }
}
