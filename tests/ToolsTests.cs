using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SOLNETIA.Player;
using SOLNETIA.WebStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The tools around the FMC: airport search, airline name and logo from the web stand-in, camera focus, hints.</summary>
    public class ToolsTests
    {
        /// <summary>The web stand-in on a free port, serving its sample pages.</summary>
        static HttpListener Web()
        {
            // Port 0 lets the OS choose a free loopback port, which is read back and released so
            // the server can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // The base URL is set before Serve so that requests and the server use the same
            // prefix.
            UnityWebRequest.WebStandIn = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            // Pages come from the web folder beside the test binaries, and each test disposes the
            // returned listener through its using declaration.
            return WebServer.Serve(Path.Combine(AppContext.BaseDirectory, "web"), UnityWebRequest.WebStandIn);
        }

        /// <summary>Steps frames, in real time, until the web request's outcome shows.</summary>
        static void Until(Func<bool> done)
        {
            // Caps the wait at 500 rounds of one frame plus 10 ms, about five seconds, and returns
            // quietly on timeout so that the asserts which follow report the failure.
            for (int i = 0; i < 500 && !done(); i++) { Game.Frames(1); Thread.Sleep(10); }
        }

        static string Text(string name) => Play.Find(name).GetComponent<TextMeshProUGUI>().text;
        /// <summary>
        /// Looks the logo up on every access so that each read sees its current sprite.
        /// </summary>
        static Image Logo => Play.Find("Airline Logo").GetComponent<Image>();

        [Fact]
        public void AirlineFetchShowsNameAndLogoSizedFromTheImage()
        {
            using HttpListener web = Web();
            Play.Main();
            Play.Run("type AirlineSearchField " + AirlineDefinitions.Airlines["SVA"] + "\nclick Airline Fetch Button");
            // The name arrives before the logo, so the test waits on the sprite.
            Until(() => Logo.sprite != null);
            Assert.Equal("SAUDIA", Text("Airline Name Text"));
            // The sprite rect has to match the served image's 200 by 60 pixels.
            Assert.Equal((200f, 60f), (Logo.sprite.rect.width, Logo.sprite.rect.height));
        }

        [Fact]
        public void AirlinePageWithoutLogoShowsNameAndMissingPageChangesNothing()
        {
            using HttpListener web = Web();
            var logs = new List<string>();
            // The log level is ignored and only the message text is kept.
            Action<string, string> log = (level, text) => logs.Add(text);
            Debug.Logged += log;
            Play.Main();
            Play.Run("type AirlineSearchField Flyadeal\nclick Airline Fetch Button");
            Until(() => logs.Contains("Logo not found"));
            Assert.Equal("FLYADEAL", Text("Airline Name Text"));

            Play.Run("type AirlineSearchField Qantas\nclick Airline Fetch Button");
            Until(() => logs.Exists(l => l.StartsWith("Page fetch failed")));
            // The handler is removed before asserting, so a failed assert cannot leave it attached
            // to later tests.
            Debug.Logged -= log;
            Assert.Contains("Page fetch failed: HTTP/1.1 404 Not Found", logs);
            // After the 404, the name and empty logo from the previous fetch stay as they were.
            Assert.Equal(("FLYADEAL", null), (Text("Airline Name Text"), Logo.sprite));
        }

        static void AirportsCached()
        {
            Play.Main();
            // A thread that does not exist yet gives null, and null == false is false, so polling
            // continues until both threads exist and have finished.
            Until(() => AirportsDB._airportCachingThread?.IsAlive == false && AirportsDB._runwaysCachingThread?.IsAlive == false);
            Game.Wait(0.1f);
        }

        [Fact]
        public void AirportSearchShowsTheAirportAndBothEndsOfItsRunways()
        {
            AirportsCached();
            Play.Run("type AirportCodeField OEJN\nclick Airport Search");
            // The tab and the trailing space are part of the expected screen format.
            Assert.Equal("King Abdulaziz International Airport \t [OEJN/JED] ", Text("Airport Name Text"));
            Assert.Equal("48ft. \t Lat/Long: (21.6796,39.1565).", Text("Airport Position Text"));
            Assert.Equal("AS \t SA \t SA-02", Text("Airport Region Text"));
            // Each runway appears by both of its ends, so three runways give six designators.
            Assert.Equal("34R / 16L / 34C / 16C / 34L / 16R", Text("Airport Runways Text"));
        }

        [Fact]
        public void AirportSearchForACodeNotInTheDatabaseShowsNoAirport()
        {
            AirportsCached();
            Play.Run("type AirportCodeField ZZZZ\nclick Airport Search");
            Assert.Equal("NOT IN DATABASE.", FMCScreenRenderer.Instance.GetKeypadText());
            Assert.Equal("", Text("Airport Name Text"));
        }

        [Fact]
        public void AirportSearchOfABlankFieldShowsNotInDatabaseAndRunwaysOfOtherQueriesLeaveItsField()
        {
            AirportsCached();
            // Typing with no text leaves the field blank.
            Play.Run("type AirportCodeField\nclick Airport Search");
            Assert.Equal("NOT IN DATABASE.", FMCScreenRenderer.Instance.GetKeypadText());
            Play.Run("type AirportCodeField OEJN\nclick Airport Search");
            var rwy = new FMCQuerySettings(FmclrButton.FmcFunc.None, FMCQuerySettings.QueryMode.Verification, FMCQuerySettings.QueryType.RWY);
            // A runway verification for another airport with the wildcard "*" must not overwrite
            // the runways shown for the earlier search.
            AirportsDB.Instance.VerifyData(new FMCQueryRequest(AirportsDB.Instance, rwy, new[] { "*" }) { supportString = "OERK", supportDataType = FMCInputProcessor.FMCDataType.Airport });
            Assert.Equal("34R / 16L / 34C / 16C / 34L / 16R", Text("Airport Runways Text"));
        }

        [Fact]
        public void AirportQueryAnswersEachStringOnceInItsOrderAndRandomAirportOfAnEmptyPoolIsNone()
        {
            AirportsCached();
            string found = null;
            // Records the ICAO identifiers of the result, space-separated and in result order, so
            // the assert checks order as well as content.
            Action<FMCQueryResult> success = r => found = string.Join(" ", Array.ConvertAll(r._JSdataset, d => d.GetICAOIdentifier()));
            Action<FMCQueryRequest> failure = r => found = "failed";
            AirportsDB.OnFMCQuerySuccess += success;
            AirportsDB.OnFMCQueryFailure += failure;
            // A single unknown code fails the whole request, even when the other codes are valid.
            foreach (var (query, expected) in new[] { ("OEJN OERK", "OEJN OERK"), ("OERK OEJN", "OERK OEJN"), ("ZZZZ OEJN OERK", "failed") })
            {
                AirportsDB.Instance.VerifyData(new FMCQueryRequest(AirportsDB.Instance, FMCQuerySettings.GetAirportSearchSettings(), query.Split(' ')));
                // The handlers set found before VerifyData returns, so the assert reads the result
                // right away.
                Assert.Equal(expected, found);
            }
            AirportsDB.OnFMCQuerySuccess -= success;
            AirportsDB.OnFMCQueryFailure -= failure;
            Assert.Null(AirportsDB.GetRandomAirport(new AirportJSON[0]));
            // A pool holding only the 00AK entry also yields null.
            Assert.Null(AirportsDB.GetRandomAirport(new[] { new AirportJSON { ident = "00AK" } }));
        }

        [Fact]
        public void FocusKeyMovesTheCameraToTheScreenInOrthographicViewAndBack()
        {
            Play.Main();
            Camera camera = Play.Find("Main Camera").GetComponent<Camera>();
            Vector3 start = camera.transform.position, screen = Play.Find("FMC Physical Screen").transform.position;
            // Five seconds of waiting lets the camera finish moving to the screen.
            Play.Run("press " + ToolsScene.FocusKey + "\nwait 5");
            Assert.True(camera.orthographic && FMCCameraFocus.GetFMCFocused() && !FmclrButton.DisplayFmclrDescriptions);
            // The camera ends above the screen while keeping its starting height.
            Assert.InRange(Vector3.Distance(new Vector3(screen.x, start.y, screen.z), camera.transform.position), 0, 0.001f);
            Assert.InRange(camera.orthographicSize, 1, 1.05f);

            Play.Run("rclick\nwait 1");
            Assert.True(!FMCCameraFocus.GetFMCFocused() && FmclrButton.DisplayFmclrDescriptions);
            Assert.InRange(Vector3.Distance(start, camera.transform.position), 0, 0.001f);
            // Two presses in a row turn focus on and then off again.
            Play.Run("press " + ToolsScene.FocusKey + "\npress " + ToolsScene.FocusKey);
            Assert.False(FMCCameraFocus.GetFMCFocused());
        }

        [Fact]
        public void FocusLateInTheGameHoldsOnItsTime()
        {
            Play.Main();
            // Time.time is set through reflection to 2000 seconds, so focusing starts late in the
            // game.
            typeof(Time).GetProperty("time").SetValue(null, 2000f);
            Play.Run("press " + ToolsScene.FocusKey + "\nwait 1");
            Assert.True(FMCCameraFocus.GetFMCFocused());
            Play.Run("rclick");
            Assert.False(FMCCameraFocus.GetFMCFocused());
        }

        [Fact]
        public void FocusSettingsKeepTheHeightOnlyInPerspective()
        {
            var ortho = new FMCCameraFocusSettings(FMCCameraFocusSettings.CamType.Ortho, 1, new Vector3(1, 2, 3), 10);
            var pers = new FMCCameraFocusSettings(FMCCameraFocusSettings.CamType.Pers, 40, new Vector3(1, 2, 3));
            // The ortho settings drop the offset's y and keep size 1, while the field of view
            // stays at 70.
            Assert.Equal((new Vector3(1, 0, 3), 1f, 70f), (ortho.focus_offest, ortho.camera_ortho, ortho.camera_fov));
            // The perspective settings keep the full offset and use field of view 40, while the
            // ortho size stays at 70.
            Assert.Equal((new Vector3(1, 2, 3), 70f, 40f), (pers.focus_offest, pers.camera_ortho, pers.camera_fov));
        }

        [Fact]
        public void HintsShowWhileTheFmcFloatsAndHideWhenItProceedsToUse()
        {
            Play.Main();
            Canvas hints = Play.Find("FMC Hints Canvas").GetComponent<Canvas>();
            Animator animator = Play.Find("FMC").GetComponent<Animator>();
            Assert.True(hints.enabled && !animator.GetBool("Ready"));
            Play.Run("wait 3");
            // After three seconds the animator reports Ready and the hints canvas is disabled.
            Assert.True(!hints.enabled && animator.GetBool("Ready"));
        }
    }
}
