using UnityEngine;

namespace OVRTouchSample
{
    /// <summary>
    /// Which type of hand pose we would like. The hands will lerp towards the HandPoseData we have given for that
    /// pose. This can be used as part of a state machine for visually interpreting the players actions where they
    /// change a pose and the hands will lerp towards the new target pose
    /// </summary>
    public enum HandPoseId
    {
        Default,
        Generic,
        PingPongBall,
    }
    /// <summary>
    /// Values are implicit from 0, so reordering changes the stored numbers.
    /// </summary>
    public enum HandPoseAttachType
    {
        None,
        Snap,
        SnapPosition,
    }
}
