/*
 * Contract for objects that expose an ISkeletonComponent through a read-only property.
 */
namespace Spine.Unity
{
    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }
}
