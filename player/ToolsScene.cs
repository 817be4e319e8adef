using UnityEngine;
using UnityEngine.UI;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    /// <summary>
    /// The Main scene's tools around the FMC: the airport search, the airline name and logo fetched from the web,
    /// the camera's focus on the FMC screen, and the hints shown while the FMC floats.
    /// </summary>
    public static class ToolsScene
    {
        /// <summary>The key that focuses the camera on the FMC screen (and resets the focus).</summary>
        public const KeyCode FocusKey = KeyCode.Tab;

        public static void Build()
        {
            AirportSearch();
            Airline();
            CameraFocus();
            Hints();
        }

        /// <summary>
        /// The airport search: a box beside the FMC on its key layer, so FMCInputManager's click reaches it, with the field
        /// its ICAO code is typed into; and the page of results, below the screen until a search slides it up.
        /// </summary>
        static void AirportSearch()
        {
            GameObject canvas = UI("Airport Search Canvas", null, 0, 0, typeof(Canvas));
            GameObject page = UI("Airport Search Page", canvas.transform);
            ((RectTransform)page.transform).pivot = new Vector2(0, 1);
            GameObject search = Obj("Airport Search", null, typeof(RectTransform), typeof(BoxCollider));
            search.transform.position = new Vector3(1.75f, 0.8f, 0);
            search.transform.localScale = new Vector3(0.4f, 0.14f, 0.05f);
            search.layer = FmcScene.KeyLayer;
            Add<AirportSearchUI>(search, ("buttonTitle", "SEARCH"), ("pageRect", page.transform),
                ("airportCodeTextField", Text("AirportCodeField", search.transform)),
                ("_airportName_ICAO_IATA_Size", Text("Airport Name Text", page.transform, "", 40, -60)),
                ("_airportElev_Lat_Long", Text("Airport Position Text", page.transform, "", 40, -120)),
                ("_airportCont_Country_Region", Text("Airport Region Text", page.transform, "", 40, -180)),
                ("airportRunwaysTextField", Text("Airport Runways Text", page.transform, "", 40, -240)));
        }

        /// <summary>The airline search: its field, the fetch button the inspector wired to StartDataFetch, the name and the logo.</summary>
        static void Airline()
        {
            GameObject canvas = UI("Airline Canvas", null, 960, 540, typeof(Canvas));
            var retriever = Add<AirlineWebDataRetriever>(canvas,
                ("searchText", Text("AirlineSearchField", canvas.transform, "", 540, 460)),
                ("airlineNameText", Text("Airline Name Text", canvas.transform, "", 540, 400)),
                ("logoDisplay", Add<Image>(UI("Airline Logo", canvas.transform, 540, 320))));
            Add<Button>(UI("Airline Fetch Button", canvas.transform, 840, 460)).onClick.AddListener(retriever.StartDataFetch);
        }

        /// <summary>The main camera focuses on the FMC screen at the focus key; its controller moves it there.</summary>
        static void CameraFocus()
        {
            GameObject camera = Find("Main Camera");
            Add<FMCCameraFocus>(camera, ("_keybind_focus_FMC", FocusKey));
            Add<FMCCameraController>(camera);
        }

        /// <summary>
        /// The hints canvas, shown while the FMC floats; the FMC's animator and its float-in clip, whose event at its end
        /// proceeds the FMC to use.
        /// </summary>
        static void Hints()
        {
            GameObject canvas = UI("FMC Hints Canvas", null, 960, 540, typeof(Canvas));
            Add<FMCHintsCanvasManager>(canvas, ("_hintsLabelText", Text("FMC Hints Label", canvas.transform, "HINTS", 0, 120)),
                ("_hintsContentText", Text("FMC Hints Content", canvas.transform,
                    $"{FocusKey}: focus the FMC screen. {FocusKey} again or the right mouse button: back.", 0, 40)),
                ("_hintsSubmitButton", Add<Button>(UI("FMC Hints Submit Button", canvas.transform, 0, -80))));

            GameObject fmc = UnityEngine.Object.FindObjectOfType<FMCController>().gameObject;
            Add<Animator>(fmc);
            var animation = Add<FMCAnimationController>(fmc);
            Add<AnimationEvents>(fmc).events.Add((3f, animation.ProceedAnimationToFMCUse));
        }
    }
}
