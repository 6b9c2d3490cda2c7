// Stand-in for the Spine runtime (Spine): skeleton data read from a Spine JSON export and an animation state that plays its clips by time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Spine
{
    /// <summary>Something the skeleton updates each time its world transform is computed.</summary>
    public interface IUpdatable
    {
        void Update();
    }

    /// <summary>An event keyed on an animation's timeline.</summary>
    public class Event { }

    /// <summary>A clip of the skeleton: its name and length in seconds.</summary>
    public class Animation
    {
        internal readonly string name;
        internal readonly float duration;
        internal Animation(string name, float duration) { this.name = name; this.duration = duration; }
        public override string ToString() => name;
    }

    /// <summary>The animations of a Spine JSON export (the rest of the skeleton is not needed to play them by time).</summary>
    public class SkeletonData
    {
        internal readonly string name;
        internal readonly List<Animation> animations = new List<Animation>();

        internal SkeletonData(string name) { this.name = name; }

        /// <summary>Reads the export's "animations": a clip lasts until the last key of any of its timelines.</summary>
        internal static SkeletonData FromJson(string name, string json)
        {
            var data = new SkeletonData(name);
            var root = JObject.Parse(json);
            if (root["animations"] is JObject anims)
                foreach (var p in anims.Properties()) data.animations.Add(new Animation(p.Name, LastKeyTime(p.Value)));
            return data;
        }

        static float LastKeyTime(JToken t)
        {
            float max = 0;
            if (t is JObject o)
                foreach (var p in o.Properties())
                {
                    if (p.Name == "time" && (p.Value.Type == JTokenType.Float || p.Value.Type == JTokenType.Integer)) max = Math.Max(max, (float)p.Value);
                    else max = Math.Max(max, LastKeyTime(p.Value));
                }
            else if (t is JArray a)
                foreach (var x in a) max = Math.Max(max, LastKeyTime(x));
            return max;
        }

        internal Animation FindAnimation(string animationName) => animations.FirstOrDefault(a => a.name == animationName);
    }

    /// <summary>A live skeleton made from skeleton data.</summary>
    public class Skeleton
    {
        internal readonly SkeletonData data;
        internal float time;
        internal Skeleton(SkeletonData data) { this.data = data; }
        internal void Update(float delta) => time += delta;
    }

    internal class AnimationStateData
    {
        internal readonly SkeletonData skeletonData;
        internal AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
    }

    /// <summary>An animation set on a track: where it is in its clip and whether it loops.</summary>
    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop;
        internal float time, lastTime = -1, endTime;
        public override string ToString() => animation == null ? "<none>" : animation.name;
    }

    /// <summary>
    /// Plays animations on tracks over time (the Spine 2 runtime's state): Complete is raised when a clip reaches
    /// its end, or each time a looping clip wraps, with the number of loops done; a clip that does not loop
    /// leaves its track once it has ended.
    /// </summary>
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event CompleteDelegate Complete;

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(AnimationStateData data) { this.data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null."); }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var entry = new TrackEntry { animation = animation, loop = loop, time = 0, endTime = animation.duration };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks() => tracks.Clear();

        void ClearTrack(int trackIndex) { if (trackIndex < tracks.Count) tracks[trackIndex] = null; }

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null) continue;
                float time = current.time + delta, endTime = current.endTime;
                current.time = time;
                if (current.loop ? current.lastTime % endTime > time % endTime : current.lastTime < endTime && time >= endTime)
                {
                    int count = (int)(time / endTime);
                    Complete?.Invoke(this, i, count);
                }
                if (!current.loop && current.lastTime >= current.endTime && i < tracks.Count && tracks[i] == current) ClearTrack(i);
            }
        }

        internal void Apply(Skeleton skeleton)
        {
            foreach (var current in tracks.ToList())
                if (current != null) current.lastTime = current.time;
        }

        /// <summary>The names of the animations on the tracks ("&lt;none&gt;" when none plays).</summary>
        public override string ToString()
        {
            var buffer = new StringBuilder();
            foreach (var entry in tracks)
            {
                if (entry == null) continue;
                if (buffer.Length > 0) buffer.Append(", ");
                buffer.Append(entry.ToString());
            }
            return buffer.Length == 0 ? "<none>" : buffer.ToString();
        }
    }
}
