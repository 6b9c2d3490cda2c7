// Stand-in for the Unity namespaces that src/ imports without using a type from them (UnityEngine.SocialPlatforms, UnityEngine.Playables): one real Unity type each, so the imports resolve.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>A user of a social platform (no platform is signed in here).</summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>The playable behaviour callbacks' interface (no timeline plays here).</summary>
    public interface IPlayableBehaviour { }
}
