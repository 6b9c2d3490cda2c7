// Stand-in for Unity's particles (UnityEngine.ParticleSystem, ParticleCollisionEvent and the legacy ParticleEmitter): nothing is emitted or drawn; plays are recorded and timed by the system's duration.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A particle system that records Play/Stop/Clear and counts as playing for delay + duration (a looping one until stopped).</summary>
    public partial class ParticleSystem : Component
    {
        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.durationValue; set => ps.durationValue = Math.Max(0.05f, value); }
            public bool loop { get => ps.loopValue; set => ps.loopValue = value; }
            public bool playOnAwake { get => ps.playOnAwakeValue; set => ps.playOnAwakeValue = value; }
            public float simulationSpeed { get => ps.speedValue; set => ps.speedValue = value; }
        }

        internal float durationValue = 5f, delayValue, speedValue = 1f;
        internal bool loopValue = true, playOnAwakeValue = true;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, pausedAt;
        [NonSerialized] List<string> history;

        public MainModule main => new MainModule(this);
        /// <summary>What was asked of this system, in order ("Play", "Stop", "Clear").</summary>
        public List<string> History => history ??= new List<string>();

        [Obsolete("Use main.startDelay")] public float startDelay { get => delayValue; set => delayValue = value; }
        [Obsolete("Use main.duration")] public float duration => durationValue;
        [Obsolete("Use main.loop")] public bool loop { get => loopValue; set => loopValue = value; }

        float Elapsed => ((paused ? pausedAt : Time.time) - startedAt) * speedValue;
        public float time => playing ? Math.Max(0, Elapsed - delayValue) : 0f;
        public bool isPlaying => playing && !paused && gameObject.activeInHierarchy && (loopValue || Elapsed < delayValue + durationValue);
        public bool isPaused => playing && paused;
        public bool isStopped => !isPlaying && !isPaused;
        public bool isEmitting => isPlaying;

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        /// <summary>Starts the system (and its child systems); one on an inactive object doesn't start, as in Unity.</summary>
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                p.History.Add("Play");
                if (!p.gameObject.activeInHierarchy) continue;
                if (p.paused) { p.paused = false; p.startedAt += Time.time - p.pausedAt; continue; }
                if (!p.isPlaying) { p.playing = true; p.startedAt = Time.time; }
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) { p.History.Add("Stop"); p.playing = false; p.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) if (p.playing && !p.paused) { p.paused = true; p.pausedAt = Time.time; } }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) p.History.Add("Clear"); }
        public void Emit(int count) => History.Add("Emit " + count);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Family(withChildren).Any(p => p.isPlaying);
    }

    /// <summary>The legacy particle emitter (removed in later Unity): Emit is recorded, nothing is drawn.</summary>
    public partial class ParticleEmitter : Component
    {
        [NonSerialized] List<string> history;
        public bool emit { get; set; } = true;
        public int particleCount { get; private set; }
        public List<string> History => history ??= new List<string>();
        public void Emit() { History.Add("Emit"); particleCount++; }
        public void Emit(int count) { History.Add("Emit " + count); particleCount += count; }
        public void ClearParticles() { History.Add("Clear"); particleCount = 0; }
    }

    /// <summary>A particle's hit on a collider (none happen here: no particles fly).</summary>
    public partial struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 velocity { get; set; }
        public Component colliderComponent { get; set; }
    }
}
