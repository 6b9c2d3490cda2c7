/*
 * Exposes one read-only renderer object, typed only as object.
 */
namespace Spine
{
    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }
}
