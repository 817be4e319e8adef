/*
 * Checks the start of the game: the intro scene, the FMC's power-up and brightness, its page keys,
 * a reader lock and the NAVAID check at start. FmcStartTests does not derive from FmcTest. It
 * collects Debug log texts into one static list through a handler added in its static constructor,
 * and tests clear that list before acting when they assert on it. Some tests use reflection to set
 * private static fields that put the game into a chosen state. FmcStartRouteTests derives from
 * FmcTest for a case that enters a route.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using SOLNETIA.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The start of the game: the intro, the FMC's power-up and brightness, its page keys, the NAVAID check.</summary>
    public class FmcStartTests
    {
        /// <summary>
        /// The list is shared by every test in the class, and the lock guards it against adds and
        /// reads at the same time.
        /// </summary>
        static readonly List<string> log = new List<string>();
        /// <summary>
        /// A static constructor runs once, so the handler is added once. It stores only the message
        /// text.
        /// </summary>
        static FmcStartTests() => Debug.Logged += (level, text) => { lock (log) log.Add(text); };
        /// <summary>
        /// Matches on a substring of any logged line.
        /// </summary>
        static bool Logged(string text) { lock (log) return log.Any(l => l.Contains(text)); }
        /// <summary>The printed screen, runs of spaces made one.</summary>
        static string Screen() => Play.Screen();

        /// <summary>The Main scene, powered up, lit a step by BRT.</summary>
        static void Lit()
        {
            Play.Main();
            Play.Run("click BRT");
        }

        [Fact]
        public void IntroShowsVersionPlaysAudioAndMovesOnToMain()
        {
            Game.Paced = false;
            Game.Start();
            // The intro text must start with "SOLNETIA v" followed by the application version.
            Assert.StartsWith("SOLNETIA v" + Application.version, Play.Find("Intro Version Text").GetComponent<TextMeshProUGUI>().text);
            // Four seconds in, the credits clip is playing; three seconds later, Main is the
            // active scene.
            Game.Wait(4);
            var audio = Play.Find("Intro Screen").GetComponent<AudioSource>();
            Assert.Equal(("Intro Credits", true), (audio.clip.name, audio.isPlaying));
            Game.Wait(3);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Contains("main canvas", Screen());
        }

        [Fact]
        public void PowerUpGoesFromSplashToDarkMainCanvasThenBrtDimAndM()
        {
            Game.Paced = false;
            Game.Start(Scenes.Main);
            Assert.Contains("splash canvas", Screen());
            Game.Wait(1);
            // Airports and runways cached on their threads, the FMC switched canvases, the screen still dark.
            Assert.Contains("brightness 0.0 main canvas", Screen());
            Assert.Contains("| (dark) |", Screen());
            // Two BRT steps raise the brightness from 0.0 to 0.2, DIM lowers it to 0.1, and the M
            // key raises it again.
            Play.Run("click BRT\nclick BRT");
            Assert.Contains("brightness 0.2", Screen());
            Play.Run("click DIM");
            Assert.Contains("brightness 0.1", Screen());
            Play.Run("press M");
            Assert.Contains("brightness 0.2", Screen());
        }

        [Fact]
        public void BrtBeforeTheFmcIsReadyStartsTheLaunchSequence()
        {
            // A new run of the game: Unity reloads static fields on play, the stand-in's process does not.
            typeof(FMCStarter).GetField("initiatedStartup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Clearing the log first means the count below sees only this start-up.
            lock (log) log.Clear();
            Game.Paced = false;
            Game.Start(Scenes.Main);
            // The mouse is on BRT as the scene's first frame runs: the click comes before the FMC can be ready.
            Input.mousePosition = Game.ScreenPoint(Play.Find("BRT"));
            // A click on BRT before the FMC is ready takes the brightness straight to 1.0. The
            // caching message must be logged exactly twice.
            Play.Run("down Mouse0\nup Mouse0");
            Assert.Contains("brightness 1.0", Screen());
            Game.Wait(1);
            Assert.Contains("brightness 1.0 main canvas", Screen());
            lock (log) Assert.Equal(2, log.Count(l => l == "Starting airport/runway caching sequences..."));
        }

        [Fact]
        public void PageKeysShowTheirPagesWithSavedValues()
        {
            Lit();
            FMCDataElement costIndex = FMCDataRelay.GetFmcDataElement(FmclrButton.FmcFunc.SetCostIndex);
            // The cost index is written straight into its data element, and finally restores it so
            // later tests see the reset value.
            costIndex.dataValue = "75";
            try
            {
                Play.Run("click INIT");
                string init = Screen();
                Assert.Contains("| INIT A 1/2 |", init);
                Assert.Contains("| CO RTE FROM/TO |", init);
                Assert.Contains("| 75 36090 |", init);
            }
            finally { costIndex.dataValue = costIndex.resetValue; }
            // Each page key shows its own page with "1/1" in the title row.
            foreach (var (key, title) in new[] { ("PERF", "TAKE OFF"), ("F-PLN", "F-PLN"), ("PROG", "PROG"), ("RAD NAV", "RAD NAV INOP") })
            {
                Play.Run("click " + key);
                Assert.Contains("| " + title + " 1/1 |", Screen());
            }
        }

        [Fact]
        public void McduMenuShowsVersionAndItsFmgcRowOpensInitA()
        {
            Lit();
            Play.Run("click MCDU MENU");
            Assert.Contains("| " + Application.version + " |", Screen());
            Play.Run("click L1");
            Assert.Contains("| INIT A 1/2 |", Screen());
        }

        [Fact]
        public void NextAndPrevPageWalkInitAAndB()
        {
            Lit();
            // The title is the third line of the printed screen. NEXT PAGE and PREV PAGE wrap
            // between the two INIT pages.
            string Title(string key) { Play.Run("click " + key); return Screen().Split('\n')[2]; }
            Assert.Equal("| INIT A 1/2 |", Title("INIT"));
            Assert.Equal("| INIT B 2/2 |", Title("NEXT PAGE"));
            Assert.Equal("| INIT A 1/2 |", Title("NEXT PAGE"));
            Assert.Equal("| INIT B 2/2 |", Title("PREV PAGE"));
            Assert.Equal("| INIT A 1/2 |", Title("PREV PAGE"));
        }

        [Fact]
        public void InopPageRefusesEntry()
        {
            Lit();
            lock (log) log.Clear();
            // The typed 5 stays on the scratchpad, and L1 on the INOP page only logs the click.
            Play.Run("click RAD NAV\nclick 5\nclick L1");
            Assert.Contains("| RAD NAV INOP 1/1 |", Screen());
            Assert.Contains("| 5 |", Screen());
            Assert.True(Logged("Clicked (L1) button in INOP page."));
        }

        [Fact]
        public void PoweredOffFmcStaysOffTillTheStartButtonLaunchesItAgain()
        {
            Play.Main();
            // Once powered off, the FMC stays not ready after a second, and the Start Button
            // brings it back to full brightness.
            FMCStarter.PowerOffFMC();
            Play.Run("wait 1");
            Assert.False(FMCStarter.GetFMCReady());
            Play.Run("click Start Button\nwait 1");
            Assert.True(FMCStarter.GetFMCReady());
            Assert.Contains("brightness 1.0 main canvas", Screen());
            // The pause screen's Main Menu reloads the scene, powering the FMC off: Start launches it again.
            Play.Run("press Escape\nclick Main Menu Button\nwait 1\nclick Start Button");
            Assert.Contains("brightness 1.0", Screen());
        }

        [Fact]
        public void MessagesOnTheScratchpadAreNoUserContent()
        {
            Lit();
            Play.Run("click F-PLN");
            // The "NO F-PLN FOUND." message does not count as user content, but a typed letter
            // does.
            Assert.Contains("| NO F-PLN FOUND. |", Screen());
            Assert.False(FMCScreenRenderer.GetKeypadHasUserContent());
            Play.Run("click A");
            Assert.True(FMCScreenRenderer.GetKeypadHasUserContent());
        }

        /// <summary>A lock author that grants every sub-text write and no unlocking.</summary>
        sealed class Granting : IFmcReaderLockAuthor
        {
            /// <summary>
            /// LockReader locks the reader with this author. Each sub-text write is granted,
            /// unlocking is refused, and the messages and lock time are empty and zero.
            /// </summary>
            public void LockReader(FMCScreenUIElement reader) => reader.LockReader(this);
            public FMCScreenUIElement[] GetLockedReaders() => new FMCScreenUIElement[0];
            public bool RequestUnlockReader(FMCScreenUIElement reader) => false;
            public bool RequestModifyReaderSubtext(FMCScreenUIElement reader, string value) => true;
            public string GetUnlockMessage(FMCScreenUIElement reader) => "";
            public string GetLockMessage(FMCScreenUIElement reader) => "";
            public int GetLockGameTime() => 0;
        }

        [Fact]
        public void ALockedReaderTakesTheSubTextItsAuthorGrants()
        {
            Lit();
            FMCScreenUIElement reader = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.L1);
            // Even while locked, the reader takes the granted sub-text and prints it on screen.
            new Granting().LockReader(reader);
            reader.SetSubText("GRANTED");
            Assert.True(reader.ReaderLocked());
            Assert.Equal("GRANTED", reader.GetSubText());
            Assert.Contains("GRANTED", Screen());
        }

        [Fact]
        public void AirportQueryAfterCachingEndedWithNoAirportsCachesThemAgain()
        {
            Play.Main();
            // As a caching that found no airports leaves it: its thread ended, the list empty.
            typeof(AirportsDB).GetField("_worldAirports", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<AirportJSON>());
            // Searching from the airport code field with an empty list triggers caching again, and
            // OEJN is found within a second.
            Play.Run("type AirportCodeField OEJN\nclick Airport Search\nwait 1");
            Assert.Contains(AirportsDB.GetWorldAirports(), a => a.ident == "OEJN");
        }

        [Fact]
        public void NavaidCheckAtStartFindsJdwAtOejn()
        {
            // Clearing before Main means the NAVAID message comes from this load.
            lock (log) log.Clear();
            Play.Main();
            Assert.True(Logged("SUCCESS: NAVAID Search for: \nNAVAID: JDW \nAIRPORT: OEJN"));
        }
    }

    /// <summary>FMC start cases that enter a route: the saved values are put back after each.</summary>
    public class FmcStartRouteTests : FmcTest
    {
        [Fact]
        public void ARefreshKeepsThePreviousPageAnInsertedWaypointGoesBackTo()
        {
            Play.Main();
            FMCDataElement fromTo = FMCDataRelay.GetFmcDataElement(FmclrButton.FmcFunc.SetDepartureArrival);
            // Only the FROM/TO element is reset here, so the city pair entered below is accepted.
            fromTo.dataValue = fromTo.resetValue;
            Play.Run("click BRT\nclick INIT");
            Play.Type("OEJN/OERK");
            Play.Run("click R1\nclick F-PLN\nclick L1\nclick CLR\nclick CLR\nclick R2"); // erasing a row refreshes the page
            Play.Type("JDW");
            // R3 inserts JDW typed on the scratchpad. The page shown afterwards is F-PLN, and it
            // lists JDW.
            Play.Run("click R3");
            Assert.Contains("| F-PLN 1/1 |", Play.Screen());
            Assert.Contains("| JDW ", Play.Screen());
        }
    }
}
