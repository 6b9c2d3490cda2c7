/*
 * Spine enumerations for blending, giving the mix pose and direction, plus the internal kinds of
 * animation timeline.
 */
namespace Spine
{
    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered
    }

    public enum MixDirection
    {
        In, Out
    }

    internal enum TimelineType
    {
        Rotate,
        Translate,
        Scale,
        Shear,
        Attachment,
        Color,
        Deform,
        Event,
        DrawOrder,
        IkConstraint,
        TransformConstraint,
        PathConstraintPosition,
        PathConstraintSpacing,
        PathConstraintMix,
        TwoColor
    }
}
