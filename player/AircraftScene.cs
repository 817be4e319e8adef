using Code.SOLNETIA_Code.AM320.General;
using UnityEngine;
using UnityEngine.UI;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    /// <summary>
    /// The Main scene's aircraft (an A320 at the origin, nose to +z: engines, gear, strobes, camera views) and its environment
    /// (sun, clouds, flashlight, forward raycaster). The views move the aircraft's own camera, not the FMC's "Main Camera".
    /// </summary>
    public static class AircraftScene
    {
        public static void Build()
        {
            Camera camera = Aircraft();
            Environment(camera);
            Raycaster();
        }

        static Transform Place(string name, Transform parent, float x, float y, float z, float pitch = 0, float yaw = 0)
        {
            Transform t = Obj(name, parent).transform;
            t.localPosition = new Vector3(x, y, z);
            t.localEulerAngles = new Vector3(pitch, yaw, 0);
            return t;
        }

        /// <summary>The aircraft and its systems; returns the camera its views move.</summary>
        static Camera Aircraft()
        {
            GameObject aircraft = Obj("Aircraft");
            Transform a = aircraft.transform;
            // The fuselage's skin: what blocks the way between a view inside the cabin and one outside.
            Add<BoxCollider>(Obj("Fuselage", a), ("size", new Vector3(4, 4, 37.6f)));

            Transform engineLeft = Place("Engine Left", a, -5.75f, -1.8f, 2), engineRight = Place("Engine Right", a, 5.75f, -1.8f, 2);
            Transform fanLeft = Place("Fan Left", engineLeft, 0, 0, 1.5f), fanRight = Place("Fan Right", engineRight, 0, 0, 1.5f);
            AudioSource EngineSource(Transform engine) => Add<AudioSource>(engine.gameObject, ("loop", true));
            var sounds = Add<AircraftEngineSounds>(aircraft, ("_engineLoop", Placeholder<AudioClip>("Engine Loop")),
                ("_LEFT_ENG_SRC", EngineSource(engineLeft)), ("_RIGHT_ENG_SRC", EngineSource(engineRight)));
            var engines = Add<AircraftEngines>(aircraft,
                ("engine_left", Resources.Load<AircraftEngine>("Aircraft/Engines/Engine 1")),
                ("engine_right", Resources.Load<AircraftEngine>("Aircraft/Engines/Engine 2")),
                ("fan_Left_transform", fanLeft), ("fan_Right_transform", fanRight), ("_engineSoundSystem", sounds));
            Add<Aircraft>(aircraft, ("enginesSystem", engines));

            var animator = Add<AircraftAnimator>(aircraft, ("animator", Add<Animator>(aircraft)));
            Add<AircraftInputSystem>(aircraft, ("landingGearSystem", Add<AircraftLandingGear>(aircraft, ("aircraftAnimSystem", animator))));
            Add<StrobeLightSystem>(aircraft, ("light1", Add<Light>(Place("Strobe Light Left", a, -17.9f, 0.5f, -3).gameObject)),
                ("light2", Add<Light>(Place("Strobe Light Right", a, 17.9f, 0.5f, -3).gameObject)));

            Transform cockpit = Place("Cockpit View", a, -0.55f, 1, 15.8f, 5);
            var camera = Add<Camera>(Obj("Aircraft Camera"));
            camera.transform.position = cockpit.position;
            Add<AircraftViews>(aircraft, ("_cam", camera),
                ("_cockpitViewTrans", cockpit),
                ("_FcuCameraTrans", Place("FCU View", a, 0, 1.2f, 15.9f, 25)),
                ("_FmcCameraTrans", Place("FMC View", a, -0.3f, 0.9f, 15.4f, 55)),
                ("_EngineLeftViewTransform", Place("Engine Left View", a, -9, 0, 8, 10, 150)),
                ("_EngineInsideLeftViewTransform", Place("Engine Inside Left View", a, -5.75f, -1.8f, 4.5f, 0, 180)),
                ("_WingForwardLeftCameraPos", Place("Wing Forward Left View", a, -1.7f, 0.6f, 4, 10, -110)),
                ("_WingAftLeftCameraPos", Place("Wing Aft Left View", a, -1.7f, 0.6f, -6, 10, -70)),
                ("_externalLookAt1", Place("External View", a, -25, 8, 25, 15, 135)),
                ("_landingGearFwd", Place("Gear Forward View", a, -3, -2.8f, 13, 10, 90)),
                ("_landingGearAft", Place("Gear Aft View", a, -6, -2.8f, -1, 10, 90)),
                ("_tailForward", Place("Tail Forward View", a, 0, 10, -17, 15)));
            return camera;
        }

        /// <summary>The sun, the day and night colours, the clouds lit by the sun and scrolling, and the player's flashlight.</summary>
        static void Environment(Camera camera)
        {
            Add<Sun>(Obj("Sun"), ("motionVector", Vector3.right), ("dynamicIntensity", true));
            Add<GlobalTexEnvironmentalLighting>(Obj("Environment"));
            GameObject clouds = UI("Clouds", UI("Sky Canvas", null, 960, 540, typeof(Canvas)).transform);
            ((RectTransform)clouds.transform).sizeDelta = new Vector2(1920, 1080);
            Add<Image>(clouds, ("sprite", BlankSprite("Clouds")), ("material", Placeholder<Material>("Clouds")));
            Add<EnvironmentalTexAmbientLighting>(clouds, ("useGlobalTexAmbientColors", true));
            Add<CloudTexUVWarp>(clouds);

            GameObject flashlight = Obj("Flashlight", camera.transform);
            Add<Light>(flashlight).enabled = false;
            Add<PlayerFlashlight>(flashlight);
        }

        /// <summary>The raycaster looks along the FMC's "Main Camera", whose position it casts from (its target is the FMC's screen).</summary>
        static void Raycaster()
        {
            Add<ForwardRaycaster>(Obj("Forward Raycaster", Camera.main?.transform));
        }
    }
}
