/*
 * Stand-in for the Unity engine's audio: AudioClip (a name and a length; no samples are
 * played), AudioSource (prints what starts playing and stops being "playing" once the clip's
 * length has passed) and, in UnityEngine.Audio, AudioMixer and AudioMixerGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>A silent clip of the given length in samples.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0f
            };
        }

        /// <summary>
        /// Both methods do nothing in this stub and report success, whereas Unity loads or frees
        /// the clip's sample data.
        /// </summary>
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool m_Loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public float spatialBlend;
        public int priority = 128;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private bool playing;
        [NonSerialized] private float startedAt;
        [NonSerialized] private AudioClip playingClip;

        /// <summary>Turned off while playing, the clip plays on to the end of its current cycle.</summary>
        public bool loop
        {
            get { return m_Loop; }
            set
            {
                if (m_Loop && !value && playing && playingClip != null && Time.time > startedAt) startedAt = Time.time - (Time.time - startedAt) % playingClip.length;
                m_Loop = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || playingClip == null) return false;
                float t = Time.time - startedAt;
                if (t < 0f) return true;
                if (loop || t < playingClip.length) return true;
                playing = false;
                return false;
            }
        }

        public float time
        {
            get { return playing && playingClip != null ? Mathf.Clamp(Time.time - startedAt, 0f, playingClip.length) : 0f; }
            set { startedAt = Time.time - value; }
        }

        private string Where()
        {
            string where = name;
            if (outputAudioMixerGroup != null) where += " (" + outputAudioMixerGroup.name + ")";
            if (mute || !isActiveAndEnabled) where += " [muted]";
            return where;
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            playing = true;
            playingClip = clip;
            startedAt = Time.time + delay;
            EngineHost.Print("audio", "play " + clip.name + " on " + Where() + (delay > 0f ? " after " + delay.ToString("0.##") + "s" : "") + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) EngineHost.Print("audio", "play " + oneShot.name + " on " + Where() + " (one shot)");
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null) EngineHost.Print("audio", "play " + clip.name + " at point");
        }

        public void Stop()
        {
            if (playing && playingClip != null && isPlaying) EngineHost.Print("audio", "stop " + playingClip.name + " on " + name);
            playing = false;
        }

        /// <summary>
        /// Pause keeps no position here, so UnPause carries on as if the clip had played through
        /// the pause, whereas Unity resumes from where it paused.
        /// </summary>
        public void Pause() { playing = false; }
        public void UnPause() { if (playingClip != null) playing = true; }

        internal override void OnEnableInternal()
        {
            if (playOnAwake && clip != null && !playing) Play();
        }

        internal override void OnDisableInternal() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted here and true is returned, whereas Unity returns false when the
        /// mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            EngineHost.Print("mixer", this.name + " " + name + " = " + value.ToString("0.##"));
            return true;
        }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return parameters.Remove(name); }
        /// <summary>
        /// Always empty in this stub, whereas Unity returns the groups whose path matches.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
