// Stand-in for Unity's audio, lights and animators: state only (nothing is heard or drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool mute;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }
        /// <summary>
        /// Here isPlaying stays true until Stop, even for a clip that does not loop; in Unity it
        /// turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; playCount++; }
        public void PlayOneShot(AudioClip c) { playCount++; }
        public void Stop() => isPlaying = false;
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public IReadOnlyDictionary<string, object> Parameters => parameters;
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object { }
}

