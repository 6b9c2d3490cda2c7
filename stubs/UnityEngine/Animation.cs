// Stand-in for Unity's animation (UnityEngine.Animator, RuntimeAnimatorController, AnimationClip, AnimationCurve, StateMachineBehaviour): parameters, triggers and states are recorded and timed by clip length; no pose is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        /// <summary>
        /// Settable here, while Unity's AnimationClip.length is read-only and comes from the clip's
        /// curves.
        /// </summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
    }

    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve of keys evaluated by Hermite interpolation with the keys' tangents, as Unity does.</summary>
    [Serializable]
    public partial class AnimationCurve
    {
        /// <summary>
        /// A plain field, so readers share the array and edits to it take effect at once; Unity's
        /// keys property hands back a copy, and edits count only once that copy is assigned back.
        /// </summary>
        public Keyframe[] keys = Array.Empty<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = (keys ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToArray(); }
        public int length => keys.Length;
        public Keyframe this[int index] => keys[index];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A key at a time the curve already holds is still added beside it, and the index returned
        /// is that of the first equal key; Unity's AddKey adds nothing then and returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            var l = keys.ToList(); l.Add(key); keys = l.OrderBy(k => k.time).ToArray();
            return Array.IndexOf(keys, key);
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            var last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                var a = keys[i]; var b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }
    }

    public partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// An animator controller. Unity's is an asset the editor makes; here its clips, states and transitions are
    /// plain lists that a scene or prefab description fills: a state has a clip (its length times the state),
    /// a tag, behaviours and transitions on triggers, parameters or exit time. With no states, every clip is a
    /// state of its own name, entered by Play; the first clip is the default.
    /// </summary>
    public partial class RuntimeAnimatorController : Object
    {
        [Serializable]
        public partial class Transition
        {
            public string to;
            /// <summary>Parameter tested: a trigger or bool (mode "If"/"IfNot"), an int or float ("Equals", "NotEqual", "Greater", "Less").</summary>
            public string parameter;
            public string mode = "If";
            public float threshold;
            public bool hasExitTime;
            public float exitTime = 1f;
        }
        [Serializable]
        public partial class State
        {
            public string name;
            public string tag = "";
            public AnimationClip clip;
            public float speed = 1f;
            public bool loop;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public List<Transition> transitions = new List<Transition>();
            public float length => clip != null ? clip.length : 1f;
        }

        public AnimationClip[] clips = Array.Empty<AnimationClip>();
        public List<State> states = new List<State>();
        public List<Transition> anyStateTransitions = new List<Transition>();
        public string defaultState;

        public AnimationClip[] animationClips => clips.Concat(states.Where(s => s.clip != null).Select(s => s.clip)).Distinct().ToArray();

        internal State Find(string stateName)
        {
            if (string.IsNullOrEmpty(stateName)) return null;
            var n = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            var s = states.FirstOrDefault(x => x.name == n);
            if (s == null && states.Count == 0) { var c = clips.FirstOrDefault(x => x.name == n); if (c != null) s = new State { name = c.name, clip = c }; }
            return s;
        }
        internal State Default()
        {
            if (states.Count > 0) return Find(defaultState) ?? states[0];
            return clips.Length > 0 ? new State { name = clips[0].name, clip = clips[0] } : null;
        }
    }

    public partial struct AnimatorStateInfo
    {
        internal string name, tag;
        internal float time, len, spd;
        internal bool looping;
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
        public bool IsTag(string tag) => tag == this.tag;
        public float normalizedTime => len <= 0 ? 0 : time / len;
        public float length => len;
        public float speed => spd;
        /// <summary>
        /// Always 1 here; Unity gives the value of the state's speed multiplier parameter.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop => looping;
        public int shortNameHash => Animator.StringToHash(name);
        public int fullPathHash => Animator.StringToHash("Base Layer." + name);
        public int nameHash => fullPathHash;
        public int tagHash => Animator.StringToHash(tag);
    }

    public partial struct AnimatorClipInfo
    {
        internal AnimationClip c;
        public AnimationClip clip => c;
        /// <summary>
        /// Always 1, as nothing blends here; Unity gives the clip's blend weight.
        /// </summary>
        public float weight => 1f;
    }

    public partial class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] RuntimeAnimatorController.State current;
        [NonSerialized] float stateTime;
        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] HashSet<string> triggers;
        [NonSerialized] List<string> history;

        static Animator() { Engine.OnFrame += TickAll; Engine.OnReset += () => Engine.OnFrame += TickAll; }

        Dictionary<string, object> Params => parameters ??= new Dictionary<string, object>();
        HashSet<string> Triggers => triggers ??= new HashSet<string>();
        /// <summary>What was asked of this animator, in order ("Trigger x", "Play y", "Enter z", "Set p=v").</summary>
        public List<string> History => history ??= new List<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; current = null; if (isActiveAndEnabled) EnterDefault(); }
        }
        public bool isInitialized => controller != null;

        /// <summary>
        /// FNV-1a over the name's UTF-16 chars, so the numbers need not match those Unity gives for
        /// the same name: only hashes made by this method compare with each other.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name ?? "") { h ^= ch; h *= 16777619; }
                return (int)h;
            }
        }

        public void SetTrigger(string name) { Triggers.Add(name); History.Add("Trigger " + name); }
        public void ResetTrigger(string name) { Triggers.Remove(name); }
        public void SetBool(string name, bool value) { Params[name] = value; History.Add("Set " + name + "=" + value); }
        public bool GetBool(string name) => Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) { Params[name] = value; History.Add("Set " + name + "=" + value); }
        public int GetInteger(string name) => Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { Params[name] = value; }
        public float GetFloat(string name) => Params.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        /// <summary>Enters the named state; a state the controller doesn't know is logged, as Unity warns.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer argument is ignored, since there is only one layer here whatever the
            // controller holds.
            History.Add("Play " + stateName);
            var s = controller?.Find(stateName);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found (" + stateName + ") on " + name); return; }
            Enter(s);
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime * s.length;
        }

        /// <summary>
        /// Transitions here switch state at once, so this is always false; Unity's is true while a
        /// transition blends.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        public int layerCount => 1;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = current;
            return s == null ? new AnimatorStateInfo { name = "", tag = "" }
                : new AnimatorStateInfo { name = s.name, tag = s.tag ?? "", time = stateTime, len = s.length, spd = s.speed, looping = s.loop };
        }

        /// <summary>The current state's clip; none without a controller or a clip, as in Unity.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => current?.clip != null ? new[] { new AnimatorClipInfo { c = current.clip } } : Array.Empty<AnimatorClipInfo>();

        /// <summary>True while the current state's clip has time left to play (a looping one always).</summary>
        public bool IsPlaying => current != null && (current.loop || stateTime < current.length);

        public void Rebind() { current = null; stateTime = 0; if (isActiveAndEnabled) EnterDefault(); }
        public void Update(float deltaTime) => Tick(deltaTime);

        protected internal override void OnEngineEnable()
        {
            if (!enabled) return;
            if (current == null || !keepAnimatorControllerStateOnDisable) { current = null; EnterDefault(); }
        }

        void EnterDefault() { var d = controller?.Default(); if (d != null) Enter(d); }

        void Enter(RuntimeAnimatorController.State s)
        {
            var old = current;
            if (old != null) foreach (var b in old.behaviours.ToList()) Safe(() => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
            current = s; stateTime = 0;
            History.Add("Enter " + s.name);
            foreach (var b in s.behaviours.ToList()) Safe(() => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }

        static void Safe(Action a) { try { a(); } catch (Exception ex) { Debug.LogException(ex); } }

        bool Holds(RuntimeAnimatorController.Transition t)
        {
            if (string.IsNullOrEmpty(t.parameter)) return true;
            if (Triggers.Contains(t.parameter)) return t.mode != "IfNot";
            Params.TryGetValue(t.parameter, out var v);
            float n = v is int i ? i : v is float f ? f : v is bool b ? (b ? 1 : 0) : 0;
            switch (t.mode)
            {
                case "If": return v is bool bb && bb;
                case "IfNot": return !(v is bool bn && bn);
                case "Equals": return n == t.threshold;
                case "NotEqual": return n != t.threshold;
                case "Greater": return n > t.threshold;
                case "Less": return n < t.threshold;
            }
            return false;
        }

        bool TryTransitions(IEnumerable<RuntimeAnimatorController.Transition> list, bool exitTimeAllowed)
        {
            foreach (var t in list)
            {
                if (t.hasExitTime && (!exitTimeAllowed || current == null || stateTime < t.exitTime * current.length)) continue;
                if (!Holds(t)) continue;
                var to = controller.Find(t.to);
                if (to == null) continue;
                if (!string.IsNullOrEmpty(t.parameter)) Triggers.Remove(t.parameter);
                Enter(to);
                return true;
            }
            return false;
        }

        void Tick(float dt)
        {
            if (controller == null) return;
            if (current == null) EnterDefault();
            if (current == null) return;
            stateTime += dt * speed * current.speed;
            foreach (var b in current.behaviours.ToList()) Safe(() => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0));
            for (int guard = 0; guard < 8 && enabled; guard++)
                if (!TryTransitions(controller.anyStateTransitions, false) && !TryTransitions(current.transitions, true)) break;
            // triggers not used by a transition this frame stay set until used or reset, as in Unity
        }

        static void TickAll()
        {
            foreach (var a in Engine.FindObjects(typeof(Animator), false).Cast<Animator>().ToList())
                if (a.isActiveAndEnabled) Safe(() => a.Tick(Time.deltaTime));
        }
    }
}
