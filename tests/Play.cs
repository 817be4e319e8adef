using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using SOLNETIA.Player;
using UnityEngine;

namespace SOLNETIA.Tests
{
    /// <summary>Starts the game through the player's scenes, unpaced, and drives it as the player's commands do.</summary>
    public static class Play
    {
        public static void Main(float seconds = 1)
        {
            // Set before Start so that the first frames also run unpaced.
            Game.Paced = false;
            Game.Start(Scenes.Main);
            Game.Wait(seconds);
        }

        /// <summary>
        /// Blank lines and surrounding whitespace are dropped; each command's output is joined in
        /// order.
        /// </summary>
        public static string Run(string commands) => string.Concat(commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(Program.Run));
        public static GameObject Find(string name) => SceneKit.Find(name);
        /// <summary>The printed FMC screen, runs of spaces made one.</summary>
        public static string Screen() => Regex.Replace(ScreenPrinter.Print(), " +", " ");
        /// <summary>The scratchpad as the printed screen shows it (the last line in the box).</summary>
        public static string Pad() => ScreenPrinter.Print().Split('\n')[^3].Trim('|', ' ', '\r');
        /// <summary>Clicks each character's FMC key, as a user types.</summary>
        public static void Type(string text) => Run(string.Concat(text.Select(c => "click " + (c == ' ' ? "SP" : c.ToString()) + "\n")));
    }

    /// <summary>FMC tests: the saved values and the route selection title are assets, shared by every run in the process,
    /// so each test puts them back, as a new start of the game would find them.</summary>
    public abstract class FmcTest : IDisposable
    {
        protected const string Suites = "Self Load/FMC ScriptableObjects/FMC Suites/";
        /// <summary>
        /// Taken when the test object is built; xUnit builds one per test, so each snapshot is the
        /// state before its own test runs.
        /// </summary>
        readonly Dictionary<FMCDataElement, string> saved = Resources.LoadAll<FMCDataElement>("Self Load/FMC ScriptableObjects/FMC Memory/")
            .ToDictionary(e => e, e => e.dataValue);
        readonly string routeTitle = (string)SceneKit.Get(Resources.Load<FMCPage>(Suites + "ROUTE SELECTION"), "pageTitle");

        public void Dispose()
        {
            foreach (var (element, value) in saved) element.dataValue = value;
            Resources.Load<FMCPage>(Suites + "ROUTE SELECTION").SetPageTitle(routeTitle);
            // Keyboard input and a pending deletion would otherwise carry into the next test.
            FMCInputManager.keyboardInputActive = false;
            FMCDeletionSystem.ResetDeletionSystem();
        }
    }
}
