namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// How the main camera should be detected
    /// </summary>
    public enum CameraMode
    {
        /// <summary>
        /// Automatically detect (orthographic XZ, orthographic XY, then perspective)
        /// </summary>
        Auto,

        /// <summary>
        /// Assume perspective camera
        /// </summary>
        Perspective,

        /// <summary>
        /// Assume orthographic XY camera
        /// </summary>
        OrthographicXY,

        /// <summary>
        /// Assume orthographic XZ camera
        /// </summary>
        OrthographicXZ,

        /// <summary>
        /// Unknown, will have to use Euclidean distance, expensive
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Interface that lets lightning bolts handle particle collisions
    /// </summary>
    public interface ICollisionHandler
    {
        /// <summary>
        /// Called when particles collides with something
        /// </summary>
        /// <param name="obj">Game object</param>
        /// <param name="collision">Particle collision information, this list is only valid for the duration of the call</param>
        /// <param name="collisionCount">Number of objects from index 0 to collisionCount - 1 that are valid in the collision list</param>
        void HandleCollision(UnityEngine.GameObject obj, System.Collections.Generic.List<UnityEngine.ParticleCollisionEvent> collision, int collisionCount);
    }

    /// <summary>
    /// What should the lightning bolt use, script or quality setting?
    /// </summary>
    public enum LightningBoltQualitySetting
    {
        /// <summary>
        /// Use LightningBoltScript for the configuration of lightning bolt options.
        /// </summary>
        UseScript,

        /// <summary>
        /// Limit the options to what the quality setting provides. Up to 5 lightning bolts can share a single renderer.
        /// </summary>
        LimitToQualitySetting
    }

    /// <summary>
    /// Describes the current state of the custom transform
    /// </summary>
    public enum LightningCustomTransformState
    {
        /// <summary>
        /// Custom transform just called to about to begin execution
        /// </summary>
        Started,

        /// <summary>
        /// Custom transform is currently executing
        /// </summary>
        Executing,

        /// <summary>
        /// Custom transform is ending execution
        /// </summary>
        Ended
    }
}
