/*
 * Wraps one Touch controller. On Awake it registers itself as CommonVR's left or right pointer. It
 * reads trigger and grip through a tracked controller with a 0.5 threshold, and plays haptic clips
 * on the matching channel. Each Update it turns trigger and grip changes into press and release
 * events on the first Interactive among its children.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    public GameObject m_Raycast;
    public OVRInput.Controller m_Handedness;
    public OVRTouchSample.TrackedController m_TrackedController;

    OVRHaptics.OVRHapticsChannel m_HapticsChannel;
    float m_ForceFeedback;
    public bool m_Left;

    bool m_TriggerPressed = false;
    bool m_GripPressed = false;

    public Animator m_HandAnimator;

    void Start()
    {
        // The channel depends only on m_Left and is set before the handedness check, so haptics
        // still work when m_Handedness is None.
        m_HapticsChannel = m_Left ? OVRHaptics.LeftChannel : OVRHaptics.RightChannel;

        if (m_Handedness == OVRInput.Controller.None)
        {
            return;
        }

        if (!m_TrackedController)
        {
            // An inspector-assigned controller is kept; with handedness None the lookup is
            // skipped, an unset controller stays null, and every trigger query returns false.
            m_TrackedController = OVRTouchSample.TrackedController.GetController(m_Handedness);
        }
    }

    void FixedUpdate()
    {
    }

    public void EventForceFeedback(OVRHapticsClip clip)
    {

        if (m_HapticsChannel != null)
        {
            // Mix blends the clip with whatever is already playing on the channel.
            m_HapticsChannel.Mix(clip);
        }
    }

    public bool IsTriggerPressed()
    {
        if (m_TrackedController != null)
        {
            if (m_TrackedController.PressTrigger)
                return true;
        }

        return false;
    }

    public bool IsTrigger()
    {
        if (m_TrackedController != null)
        {
            if (m_TrackedController.Trigger > 0.5f)
                return true;
        }

        return false;
    }

    public bool IsGripTrigger()
    {
        if (m_TrackedController != null)
        {
            if (m_TrackedController.GripTrigger > 0.5f)
                return true;
        }

        return false;
    }

    CommonVR m_CommonVR;
    void Awake()
    {
        m_CommonVR = GameObject.FindObjectOfType<CommonVR>();

        // Overwrites CommonVR's assignment, so the last Pointer to wake on each side wins.
        if (m_Left)
        {
            m_CommonVR.m_LeftPointer = this;
        }
        else
        {
            m_CommonVR.m_RightPointer = this;
        }
    }

    void Update()
    {
        bool action = IsTrigger();
        bool gripAction = IsGripTrigger();

        Interactive interactive = GetComponentInChildren<Interactive>();

        if (interactive != null)
        {
            // Comparing with last frame's flags fires one OnTrigger per press and one OnRelease
            // per release.
            if (action && !m_TriggerPressed)
                interactive.OnTrigger();
            if (!action && m_TriggerPressed)
                interactive.OnRelease();

            if (gripAction && !m_GripPressed)
                interactive.OnGripTrigger();
            if (!gripAction && m_GripPressed)
                interactive.OnGripRelease();
        }

        // The flags update even with no Interactive child, so an Interactive that appears
        // mid-press gets no OnTrigger for that press.
        m_TriggerPressed = action;
        m_GripPressed = gripAction;
    }
}
