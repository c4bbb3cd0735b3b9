// Stand-in for the Unity engine's audio (UnityEngine AudioSource, AudioClip, UnityEngine.Audio.AudioMixer).
// Nothing is heard: a playing source's time runs with real time and it stops at the clip's end.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float panStereo;
        public bool loop;
        public bool playOnAwake;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (clip != null && time >= clip.length) time = 0;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        void Awake()
        {
            if (playOnAwake) Play();
        }

        void Update()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else
            {
                time = clip.length;
                isPlaying = false;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted here and true is returned, while Unity returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
