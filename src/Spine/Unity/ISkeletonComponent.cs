/*
 * Contract for components that expose their SkeletonDataAsset and Skeleton, both read-only.
 */
namespace Spine.Unity
{
    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }
}
