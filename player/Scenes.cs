using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static SOLNETIA.Player.SceneKit;

namespace SOLNETIA.Player
{
    /// <summary>The game's scenes, built in code as their scene files would hold them.</summary>
    public static class Scenes
    {
        public const string First = "Intro";
        public const string Main = "Main";

        public static void Build(string name)
        {
            switch (name)
            {
                case "Intro": Intro(); break;
                case "Main":
                    // Unity's script execution order: the FMC's databases and relays wake before the scripts that read them.
                    FmcScene.Build();
                    MenuScene.Build();
                    AircraftScene.Build();
                    ToolsScene.Build();
                    break;
                default: throw new ArgumentException($"no scene named '{name}' (Intro, Main)");
            }
        }

        /// <summary>The intro: the version text, its audio, and the animation whose events play the audio and end the intro.</summary>
        static void Intro()
        {
            GameObject canvas = UI("Intro Canvas", null, 960, 540, typeof(Canvas));
            TextMeshProUGUI version = Text("Intro Version Text", canvas.transform);
            GameObject intro = UI("Intro Screen", canvas.transform);
            var controller = Add<UIIntroScreenController>(intro, ("_targetScene", Main), ("introVersionText", version));
            var source = Add<AudioSource>(intro);
            var audio = Add<UIIntroScreenAudio>(intro, ("audioSource", source),
                ("audioClips", new[] { Placeholder<AudioClip>("Intro Whoosh"), Placeholder<AudioClip>("Intro Credits") }));
            Add<AnimationEvents>(intro).events.AddRange(new (float, Action)[]
            {
                (0.5f, () => audio.PlayAudioAtIndex(0)),
                (3f, () => audio.PlayAudioAtIndex(1)),
                (6f, controller.OnCreditsScreenEndAnimEvent),
            });
        }
    }

    /// <summary>An Animator clip's events, fired at their times after the object starts.</summary>
    public sealed class AnimationEvents : MonoBehaviour
    {
        public readonly List<(float time, Action call)> events = new List<(float, Action)>();
        float clock;

        void Update()
        {
            float before = clock;
            clock += Time.deltaTime;
            foreach (var (time, call) in events.ToArray()) if (time > before && time <= clock) call();
        }
    }
}
