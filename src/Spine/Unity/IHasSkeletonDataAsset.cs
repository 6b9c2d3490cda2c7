/*
 * Contract for objects that expose a SkeletonDataAsset through a read-only property.
 */
namespace Spine.Unity
{
    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }
}
