using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    /// <summary>
    /// The FMC part of the Main scene: the main camera, the FMC (controller, page manager, line-select keys, physical screen),
    /// its keypad in front of the camera, the screen prefab the controller instantiates, and the FMC's systems and databases.
    /// </summary>
    public static class FmcScene
    {
        /// <summary>The layer of the FMC's keys, the one FMCInputManager's click mask holds.</summary>
        public const int KeyLayer = 8;
        const string Suites = "Self Load/FMC ScriptableObjects/FMC Suites/";
        static readonly FmclrButton.FmclrSide[] Sides = Enumerable.Range(0, 12).Select(i => (FmclrButton.FmclrSide)i).ToArray();

        public static void Build()
        {
            // Unity's script execution order: the save database and the page manager are up before the controller loads its start page.
            Engine.ExecutionOrder[typeof(FMCDataRelay)] = -200;
            Engine.ExecutionOrder[typeof(FMCPageManager)] = -200;
            Engine.ExecutionOrder[typeof(FMCController)] = -100;

            // The camera stands level, as the pilot's eyes, its centre on the screen of the MCDU upright before it
            // (FMCCameraFocus keeps the camera's height and FMCCameraController narrows it to 40 degrees),
            // far enough that every key is drawn on the screen.
            GameObject camera = Obj("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0.55f, -4.4f);
            camera.GetComponent<Camera>().fieldOfView = 40;

            var font = Placeholder<TMP_FontAsset>("FMC Font");
            GameObject screenPrefab = ScreenPrefab(font);

            // The MCDU, upright facing the camera: the screen framed by the line-select keys, the keypad below. The screen's
            // glass stands before the keys (where the focused camera stops) and is what the forward raycaster looks at.
            GameObject fmc = Obj("FMC");
            GameObject glass = Obj("FMC Physical Screen", fmc.transform);
            glass.transform.localPosition = new Vector3(0, 0.55f, -0.1f);
            Add<BoxCollider>(glass, ("size", new Vector3(2.2f, 0.9f, 0.02f)));
            Add<FMCPhysicalScreen>(glass);
            Add<IRaycastTarget>(glass);
            var lsks = Sides.Select((side, i) => Add<FmclrButton>(Key(side.ToString(), fmc.transform, i < 6 ? -1.2f : 1.2f, 0.95f - 0.16f * (i % 6)),
                ("fMclrSide", side))).ToArray();
            var pageManager = Add<FMCPageManager>(fmc, ("defaultFMCFont", font));
            Add<FMCController>(fmc, ("FMCScreenPrefab", screenPrefab), ("FMCButtons", lsks), ("pageManager", pageManager),
                ("operatingSuite", Resources.Load<FMCSuite>(Suites + "A320 MCDU")));
            Set(pageManager, "controller", fmc.GetComponent<FMCController>());
            Keypad(fmc.transform);

            Systems();
        }

        /// <summary>A key of the MCDU: a small box on the key layer, so a click where it is drawn hits it alone.</summary>
        static GameObject Key(string name, Transform parent, float x, float y, params Type[] components)
        {
            GameObject key = Obj(name, parent, components);
            key.transform.localPosition = new Vector3(x, y, 0);
            key.transform.localScale = new Vector3(0.14f, 0.14f, 0.05f);
            key.layer = KeyLayer;
            return key;
        }

        static void Keypad(Transform fmc)
        {
            (string name, string page)[] pages =
                { ("INIT", "INIT A"), ("PERF", "PERF TAKE OFF"), ("F-PLN", "F-PLN"), ("PROG", "PROG"), ("RAD NAV", "RAD NAV"), ("MCDU MENU", "MCDU MENU") };
            for (int i = 0; i < pages.Length; i++)
            {
                GameObject key = Key(pages[i].name, fmc, -1.19f + 0.34f * i, -0.02f);
                var page = Resources.Load<FMCPage>(Suites + pages[i].page);
                if (pages[i].name == "F-PLN") Add<FmcFlightplanButton>(key, ("targetFMCPage", page), ("buttonTitle", "F-PLN"));
                else Add<FMCPageLoaderButton>(key, ("targetFMCPage", page), ("buttonTitle", pages[i].name));
            }
            Add<FMCBrightnessButton>(Key("BRT", fmc, 0.85f, -0.02f), ("brightnessMode", FMCBrightnessButton.BrightnessMode.Add), ("buttonTitle", "BRT"));
            Add<FMCBrightnessButton>(Key("DIM", fmc, 1.19f, -0.02f), ("brightnessMode", FMCBrightnessButton.BrightnessMode.Dim), ("buttonTitle", "DIM"));

            Add<FMCKeyboardModeButton>(Key("KEYBOARD", fmc, -1.02f, -0.19f));
            Add<FMCNextPrevButton>(Key("PREV PAGE", fmc, -0.68f, -0.19f), ("flipDir", FMCNextPrevButton.FlipDir.Prev), ("buttonTitle", "PREV PAGE"));
            Add<FMCNextPrevButton>(Key("NEXT PAGE", fmc, -0.34f, -0.19f), ("flipDir", FMCNextPrevButton.FlipDir.Next), ("buttonTitle", "NEXT PAGE"));
            // The scroll arrows and the +/- key add no collider of their own: the scene gives them one.
            Add<FMCUpDownButton>(Key("UP", fmc, 0, -0.19f, typeof(BoxCollider)), ("ButtonType", FMCUpDownButton.FMCUpDownButtonType.UP));
            Add<FMCUpDownButton>(Key("DOWN", fmc, 0.34f, -0.19f, typeof(BoxCollider)), ("ButtonType", FMCUpDownButton.FMCUpDownButtonType.DOWN));
            Add<FMCClearButton>(Key("CLR", fmc, 0.68f, -0.19f), ("buttonTitle", "CLR"));
            Add<FMCNumpadSpecial>(Key("+/-", fmc, 1.02f, -0.19f, typeof(RectTransform), typeof(BoxCollider)), ("buttonTitle", "+/-"));
            // Keys with no page here: they click (and sound) only.
            Add<FMCButton>(Key("DIR", fmc, -1.19f, -0.40f), ("buttonTitle", "DIR"));
            Add<FMCUIButton>(Key("AIRPORT", fmc, -1.19f, -0.57f, typeof(RectTransform), typeof(BoxCollider)), ("buttonTitle", "AIRPORT"));

            string[] characters = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ/.- ".Select(c => c.ToString()).ToArray();
            for (int i = 0; i < characters.Length; i++)
                Add<FMCNumpad>(Key(characters[i] == " " ? "SP" : characters[i], fmc, -0.765f + 0.17f * (i % 10), -0.40f - 0.17f * (i / 10)),
                    ("character", characters[i]), ("buttonTitle", characters[i] == " " ? "SP" : characters[i]));
        }

        /// <summary>The FMC screen prefab (kept out of the scene, as an asset is): what FMCController instantiates on waking.</summary>
        static GameObject ScreenPrefab(TMP_FontAsset font)
        {
            GameObject assets = Obj("FMC Prefabs");
            assets.SetActive(false);
            GameObject screen = UI("FMC Screen", assets.transform, 960, 640, typeof(Canvas), typeof(CanvasGroup));
            GameObject splash = UI("FMC Splash Canvas", screen.transform, 0, 0, typeof(Canvas));
            TextMeshProUGUI loading = Text("FMC Loading Text", splash.transform, "Awaiting Launch...");
            GameObject main = UI("FMC Main Canvas", screen.transform, 0, 0, typeof(Canvas));
            main.GetComponent<Canvas>().enabled = false;
            Image wallpaper = Add<Image>(UI("FMC Wallpaper", main.transform));
            TextMeshProUGUI title = Text("FMC Page Title", main.transform, "", 0, 300);
            TextMeshProUGUI counter = Text("FMC Page Counter", main.transform, "", 330, 300);
            GameObject inop = UI("FMC INOP", main.transform, 0, 250);
            Text("FMC INOP Text", inop.transform, "INOP");
            TextMeshProUGUI scratchpad = Text("FMC Scratchpad", main.transform, "", -330, -300);
            foreach (var (side, i) in Sides.Select((s, i) => (s, i)))
            {
                TextMeshProUGUI row = Text("FMC Row " + side, main.transform, "", i < 6 ? -330 : 330, 220 - 90 * (i % 6));
                Add<FMCScreenUIElement>(row.gameObject, ("ButtonLRSide", side), ("FMCReaderText", row));
            }
            foreach (TextMeshProUGUI text in screen.GetComponentsInChildren<TextMeshProUGUI>(true)) text.font = font;
            Add<FMCScreenRenderer>(screen, ("pageTitleText", title), ("_pageCounterText", counter), ("_canvasGroup", screen.GetComponent<CanvasGroup>()),
                ("INOPRect", inop.transform), ("keypadText", scratchpad), ("_FMCPageWallpaperImage", wallpaper),
                ("FMC_LoadingScreen_text", loading), ("FMC_splash_canvas", splash.GetComponent<Canvas>()), ("FMC_main_canvas", main.GetComponent<Canvas>()));
            return screen;
        }

        /// <summary>The FMC's systems, databases and relays, one object each.</summary>
        static void Systems()
        {
            GameObject systems = Obj("FMC Systems");
            GameObject Part(string name) => Obj(name, systems.transform);

            Add<FMCInputManager>(Part("FMCInputManager"), ("clickLayerMask", (LayerMask)(1 << KeyLayer)));
            Add<FMCInputProcessor>(Part("FMCInputProcessor"));
            Add<FMCDataWriter>(Part("FMCDataWriter"));
            Add<FMCFlightplan>(Part("FMCFlightplan"));
            Add<FMCRoutingSystem>(Part("FMCRoutingSystem"));
            Add<FMCRegex>(Part("FMCRegex"));
            Add<FMCDataRelay>(Part("FMCDataRelay"),
                ("selectedFMCDatabase", Resources.Load<FMCDataDB>("Self Load/FMC ScriptableObjects/FMC Memory/FMCData Databases/FMC Save DB")));
            Add<FMCPagesCache>(Part("FMCPagesCache"), ("InitPage", Resources.Load<FMCPage>(Suites + "INIT A")),
                ("RouteSelPage", Resources.Load<FMCPage>(Suites + "ROUTE SELECTION")), ("WaypointDataPage", Resources.Load<FMCPage>(Suites + "WAYPOINT")),
                ("FlightplanMainPage", Resources.Load<FMCPage>(Suites + "F-PLN")));
            Add<FMCDataLoader>(Part("FMCDataLoader"));
            Add<FMCStarter>(Part("FMCStarter"));
            Add<FMCThreadRelay>(Part("FMCThreadRelay"));
            Add<AirportsDB>(Part("AirportsDB"));
            Add<AirportsCategorizer>(Part("AirportsCategorizer"));
            Add<NavaidsDB>(Part("NavaidsDB"));
            Add<GlobalFlightData>(Part("GlobalFlightData"));
            Add<SOLNETIAVersionManager>(Part("SOLNETIAVersionManager"));
            Add<FMCPageLoadActionSystem>(Part("FMCPageLoadActionSystem"));
            Add<FMCInputAudio>(Part("FMCInputAudio"), ("FMCAudioMixer", Placeholder<AudioMixerGroup>("FMC Mixer")),
                ("_buttonDownClip", Placeholder<AudioClip>("FMC Button Down")), ("_buttonUpClip", Placeholder<AudioClip>("FMC Button Up")));
            Add<FMCEventManager>(Part("FMCEventManager"));
            Add<FMCInputOverride>(Part("FMCInputOverride"));
            Add<AirlineDefinitions>(Part("AirlineDefinitions"));
        }
    }
}
