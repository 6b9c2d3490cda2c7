/*
 * Contract for objects that expose a SkeletonRenderer through a read-only property.
 */
namespace Spine.Unity
{
    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }
}
