// Stand-in for Spine for Unity (Spine.Unity): the skeleton data asset and the SkeletonAnimation component that plays it on the player loop.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// The asset of an exported skeleton. In Unity the editor makes it; here Resources/&lt;path&gt;.asset.json gives it,
    /// e.g. {"skeletonJSON": "res:Spine/spider"} naming the Spine JSON export in Resources.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [JsonConverter(typeof(ResourceTextConverter))]
        public TextAsset skeletonJSON;

        [NonSerialized] SkeletonData skeletonData;

        /// <summary>The skeleton data read from skeletonJSON (null, with an error unless quiet, when there is none).</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            if (skeletonJSON == null)
            {
                if (!quiet) Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
                return null;
            }
            try { skeletonData = SkeletonData.FromJson(name, skeletonJSON.text); }
            catch (Exception ex) { if (!quiet) Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + ex.Message); }
            return skeletonData;
        }

        internal AnimationStateData GetAnimationStateData()
        {
            var data = GetSkeletonData(false);
            return data != null ? new AnimationStateData(data) : null;
        }

        /// <summary>Reads "res:Path" (or "Path") as the text asset Resources/Path.</summary>
        sealed class ResourceTextConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(TextAsset);
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.String) return null;
                var path = (string)reader.Value;
                if (path.StartsWith("res:")) path = path.Substring(4);
                return Resources.Load<TextAsset>(path);
            }
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }

    /// <summary>Builds the skeleton of its data asset (nothing is drawn here).</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] protected bool valid;

        protected virtual void Awake() => Initialize(false);

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null) { Debug.LogError("Missing SkeletonData asset."); return; }
            var data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            skeleton = new Skeleton(data);
            valid = true;
        }
    }

    /// <summary>
    /// Plays the skeleton's animations through its AnimationState, advanced each frame by the game time
    /// (times timeScale); AnimationName, when set, starts playing at initialisation.
    /// </summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;
        [SerializeField] string _animationName = "";
        public bool loop;
        public float timeScale = 1;

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            if (!valid) return;
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
                Update(0);
            }
        }

        void Update() => Update(Time.deltaTime);

        void Update(float deltaTime)
        {
            if (!valid) return;
            deltaTime *= timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
    }

    /// <summary>Builds the meshes of a skeleton (nothing is drawn here).</summary>
    public class MeshGenerator { }
}
