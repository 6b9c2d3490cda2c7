// Stand-in for Unity's audio (UnityEngine.AudioSource): nothing is heard; plays are recorded and a source is playing for its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Records what it plays (History) and counts as playing from Play until its clip's length has passed in
    /// real (unscaled) time, divided by the pitch; a looping source plays until stopped.
    /// </summary>
    public partial class AudioSource : Behaviour
    {
        float vol = 1f;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, pausedAt, oneShotUntil;
        [NonSerialized] List<string> history;

        public AudioClip clip { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        /// <summary>What was played, in order ("Play x", "PlayOneShot y", "Stop").</summary>
        public List<string> History => history ??= new List<string>();

        static float Now => Time.unscaledTime;
        float Length => clip == null ? 0f : clip.length / Math.Max(0.01f, Math.Abs(pitch));

        /// <summary>Playing its clip (or a one-shot still sounding).</summary>
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                if (playing && !paused && clip != null && (loop || Now < startedAt + Length - 1e-5f)) return true;
                return Now < oneShotUntil - 1e-5f;
            }
        }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!playing || clip == null) return 0f;
                float t = (paused ? pausedAt : Now) - startedAt;
                if (t < 0) return 0f;
                return loop && Length > 0 ? t % Length * Math.Abs(pitch) : Math.Min(t, Length) * Math.Abs(pitch);
            }
            set { if (playing) startedAt = (paused ? pausedAt : Now) - value / Math.Max(0.01f, Math.Abs(pitch)); }
        }

        public void Play() => PlayDelayed(0f);
        public void Play(ulong delay) => PlayDelayed(delay / 44100f);
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            History.Add("Play " + (clip != null ? clip.name : "(no clip)") + (delay > 0 ? " after " + delay + "s" : ""));
            playing = clip != null; paused = false;
            startedAt = Now + Math.Max(0f, delay);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            History.Add("PlayOneShot " + clip.name);
            oneShotUntil = Math.Max(oneShotUntil, Now + clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        }
        public void Stop() { if (playing || Now < oneShotUntil) History.Add("Stop"); playing = false; paused = false; oneShotUntil = 0; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Now - pausedAt; } }

        protected internal override void OnEngineEnable() { if (enabled && playOnAwake && clip != null) Play(); }
        protected internal override void OnEngineDisable() { playing = false; paused = false; oneShotUntil = 0; }
    }
}
