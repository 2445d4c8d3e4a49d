/*
 * Acts as the shared VR front end for the game. It picks the active headset rig (Rift or Go) and
 * its camera, and turns controller state into menu, trigger, thumbstick and pointer queries. It
 * also drives haptics. Each frame, Update derives a one-frame menu press, runs the entitlement
 * check and builds haptic clips once, shows or hides Go pointers by controller connection, then
 * repositions the body holder and the mixed-reality camera. Each Pointer fills in its own field
 * here from its Awake. Trigger, pointer position and direction queries prefer the right pointer
 * and fall back to the left only when the right is missing or inactive.
 */
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine.SceneManagement;

public class CommonVR : MonoBehaviour
{
    public GameObject m_Rift;
    public GameObject m_Go;
    public Pointer m_LeftPointer;
    public Pointer m_RightPointer;
    public Camera m_RiftCamera;
    public Camera m_GoCamera;
    public Camera m_Camera;

    public GameObject m_MixedRealityCameraTransform;

    public Camera m_RecorderCamera;

    public bool m_IsPaused = false;
    public AudioClip[] m_FFClips;
    OVRHapticsClip[] m_FFHaptics;

    /// <summary>
    /// Each value's integer is the index into m_FFClips and the haptic clips built from them, so
    /// the clip array is read in the order Reload, Shoot, Reloaded, Damage.
    /// </summary>
    public enum FFType : int
    {
        Reload,
        Shoot,
        Reloaded,
        Damage,
    };

    public Transform m_BodyHolder;
    public GameObject[] m_Markers;

    Game m_Game;
    public GameObject m_ControllerIsRequired;

    public void RestoreHandsAnimators()
    {
        RestoreLHandAnimator();
        RestoreRHandAnimator();
    }

    public void RestoreLHandAnimator()
    {
        // The hand is the animator's parent transform. It is reattached under the pointer with its
        // local position, rotation and scale reset, so it sits exactly on the controller again.
        Transform hand = m_LeftPointer.m_HandAnimator.transform.parent;
        hand.parent = m_LeftPointer.transform;
        hand.localPosition = Vector3.zero;
        hand.localRotation = Quaternion.identity;
        hand.localScale = Vector3.one;
    }

    public void RestoreRHandAnimator()
    {
        Transform hand = m_RightPointer.m_HandAnimator.transform.parent;
        hand.parent = m_RightPointer.transform;
        hand.localPosition = Vector3.zero;
        hand.localRotation = Quaternion.identity;
        hand.localScale = Vector3.one;
    }

    void Awake()
    {
        m_Game = GameObject.FindObjectOfType<Game>();

        // If both rigs are active, the Go camera wins because it is assigned second; if neither
        // is, m_Camera keeps its existing value.
        if (m_Rift.activeSelf)
        {
            m_Camera = m_RiftCamera;
        }

        if (m_Go.activeSelf)
        {
            m_Camera = m_GoCamera;
        }
    }


    bool m_MenuWasPressed = false;
    bool m_MenuPressedNow = false;

    void Update()
    {
        // The current state is compared with last frame's before m_MenuWasPressed is overwritten,
        // so IsMenuPressedNow is true only on the first frame of a press; swapping these two lines
        // would make it never true.
        m_MenuPressedNow = IsMenuPressed() && !m_MenuWasPressed;
        m_MenuWasPressed = IsMenuPressed();

        if (m_Rift.activeSelf || m_Go.activeSelf)
        {
            // EntitlementCheck clears this flag, so the check and the clip building run once, on
            // the first frame a headset rig is active; until then ForceFeedback does nothing.
            if (m_EntitlementCheck)
            {
                EntitlementCheck();

                if (m_Rift.activeSelf)
                {
                    // One haptic clip per audio clip, in the same order. Only the Rift builds
                    // them; on the Go m_FFHaptics stays null.
                    m_FFHaptics = new OVRHapticsClip[m_FFClips.Length];

                    for (int i = 0; i < m_FFClips.Length; i++)
                    {
                        m_FFHaptics[i] = new OVRHapticsClip(m_FFClips[i]);
                    }
                }
            }
        }

        if (m_Go.activeSelf)
        {
            if(m_RightPointer)
            m_RightPointer.gameObject.SetActive(OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote));

            if(m_LeftPointer)
            m_LeftPointer.gameObject.SetActive(OVRInput.IsControllerConnected(OVRInput.Controller.LTrackedRemote));

            // The prompt is shown only when neither pointer exists or is active, that is when no
            // remote is connected.
            m_ControllerIsRequired.SetActive(
                (!m_RightPointer || !m_RightPointer.gameObject.activeInHierarchy) && 
                (!m_LeftPointer || !m_LeftPointer.gameObject.activeInHierarchy));
        }

        UpdateBodyHolder();
        UpdateMixedRealityCam();
    }

    void UpdateBodyHolder()
    {
        // Lerping 70% toward identity leaves the body a fraction of the head's local rotation. For
        // example, a 90° head yaw gives roughly 26°, because Quaternion.Lerp blends components and
        // then normalizes.
        Quaternion quat = Quaternion.Lerp(m_Camera.transform.localRotation, Quaternion.identity, 0.7f);

        Vector3 leftpos_local = m_Camera.transform.worldToLocalMatrix.MultiplyPoint(m_LeftPointer.transform.position);
        Vector3 rightpos_local = m_Camera.transform.worldToLocalMatrix.MultiplyPoint(m_RightPointer.transform.position);

        // Summing both hand positions in camera space and normalizing gives an average direction.
        // Its x in [-1, 1] becomes an extra yaw of up to ±45°, e.g. dir.x = 0.5 adds 22.5°, while
        // mirrored hands cancel to 0.
        Vector3 dir = (leftpos_local + rightpos_local).normalized;

        m_BodyHolder.localRotation = quat * Quaternion.Euler(0, dir.x * 45.0f, 0);


        // The body sits 0.25 units below and 0.15 units behind the head, along the camera's own
        // axes.
        m_BodyHolder.position = m_Camera.transform.position - m_Camera.transform.up * 0.25f - m_Camera.transform.forward * 0.15f;
    }

    public bool m_EntitlementCheck = true;
    void EntitlementCheck()
    {
        Core.Initialize("YOUR_OCULUS_APP_ID");

        // The answer arrives later through the callback, and any error quits the application.
        Entitlements.IsUserEntitledToApplication().OnComplete(
            delegate (Message msg)
            {
                if (msg.IsError)
                {
                    Application.Quit();
                }
            }
            );

        m_EntitlementCheck = false;
    }

    public bool IsMenuPressedNow()
    {
        return m_MenuPressedNow;
    }

    /// <summary>
    /// Returns the held state, not a single press: Button One or Start on the Rift, Back on the Go,
    /// each on the active controller.
    /// </summary>
    public bool IsMenuPressed()
    {
        if (m_Rift.activeSelf)
        {
            if (OVRInput.Get(OVRInput.Button.One, OVRInput.Controller.Active) || OVRInput.Get(OVRInput.Button.Start, OVRInput.Controller.Active))
            {
                return true;
            }
        }

        if (m_Go.activeSelf)
        {
            if (OVRInput.Get(OVRInput.Button.Back, OVRInput.Controller.Active))
            {
                return true;
            }

        }

        return false;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        m_IsPaused = !hasFocus;
    }

    public bool IsPaused()
    {
        // Independent of m_IsPaused. Paused while Start on the left Touch is held, the user is not
        // wearing the headset, or the app lacks VR focus.
        if (OVRInput.Get(OVRInput.Button.Start, OVRInput.Controller.LTouch) || !OVRPlugin.userPresent || !OVRManager.hasVrFocus)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// The four directional properties read the right Touch thumbstick on the Rift only and are
    /// always false on the Go.
    /// </summary>
    public bool LeftPressed
    {
        get
        {
            if (m_Rift.activeSelf)
            {
                if (OVRInput.Get(OVRInput.Button.PrimaryThumbstickLeft, OVRInput.Controller.RTouch)) //if clicked down
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool RightPressed
    {
        get
        {
            if (m_Rift.activeSelf)
            {
                if (OVRInput.Get(OVRInput.Button.PrimaryThumbstickRight, OVRInput.Controller.RTouch)) //if clicked down
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool UpPressed
    {
        get
        {
            if (m_Rift.activeSelf)
            {
                if (OVRInput.Get(OVRInput.Button.PrimaryThumbstickUp, OVRInput.Controller.RTouch)) //if clicked down
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool DownPressed
    {
        get
        {
            if (m_Rift.activeSelf)
            {
                if (OVRInput.Get(OVRInput.Button.PrimaryThumbstickDown, OVRInput.Controller.RTouch)) //if clicked down
                {
                    return true;
                }
            }
            return false;
        }
    }

    public Vector2 ThumbStick
    {
        get
        {
            if (m_Rift.activeSelf)
            {
                return OVRInput.Get(OVRInput.RawAxis2D.RThumbstick, OVRInput.Controller.RTouch);
            }

            return Vector2.zero;
        }
    }

    public void RaycastSetActive(bool active)
    {

        m_RightPointer.m_Raycast.SetActive(active);
    }

    public bool IsTriggerPressed()
    {
        return IsTrigger();
    }



    public bool IsTrigger()
    {
        if (m_Go.activeSelf)
        {
            if (OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active))
            {
                return true;
            }
        }

        // An active right pointer's answer is final even when false; the left is asked only when
        // the right is missing or inactive.
        if (m_RightPointer && m_RightPointer.gameObject.activeInHierarchy)
            return m_RightPointer.IsTrigger();

        if (m_LeftPointer && m_LeftPointer.gameObject.activeInHierarchy)
            return m_LeftPointer.IsTrigger();

        return false;
    }

    public Vector3 GetPointerPos()
    {
        if (m_RightPointer && m_RightPointer.gameObject.activeInHierarchy)
        {
            // The raycast position is stepped 2.75 units back along the pointer direction. For
            // example, a raycast at (0, 1, 3) pointing along +z gives (0, 1, 0.25).
            return m_RightPointer.m_Raycast.transform.position - GetPointerDir() * 2.75f;
        }


        if (m_LeftPointer && m_LeftPointer.gameObject.activeInHierarchy)
        {
            return m_LeftPointer.m_Raycast.transform.position - GetPointerDir() * 2.75f;
        }
        // With neither pointer active it still falls back to the right pointer.
        return m_RightPointer.m_Raycast.transform.position - GetPointerDir() * 2.75f;
    }

    public Vector3 GetPointerRot()
    {

        // Always the right pointer's raycast, whichever pointer is active.
        return m_RightPointer.m_Raycast.transform.rotation.eulerAngles;

    }

    public Vector3 GetPointerDir()
    {

        if (m_RightPointer && m_RightPointer.gameObject.activeInHierarchy)
        {
            return m_RightPointer.m_Raycast.transform.up;
        }

        if (m_LeftPointer && m_LeftPointer.gameObject.activeInHierarchy)
        {
            return m_LeftPointer.m_Raycast.transform.up;
        }

        return m_RightPointer.m_Raycast.transform.up;
    }

    public Vector3 GetHeadPos()
    {
        return m_Camera.transform.position;
    }

    public Vector3 GetHeadDir()
    {
        return m_Camera.transform.forward;
    }

    Vector3 m_StartInteractPos = Vector3.zero;
    Vector3 m_StartInteractRot = Vector3.zero;

    /// <summary>
    /// If the chosen hand's pointer is missing, or no clips were built (they are only on the Rift),
    /// the feedback is silently skipped.
    /// </summary>
    public void ForceFeedback(bool right_hand, FFType type)
    {
        if (m_FFHaptics == null)
        {
            return;
        }

        if (right_hand)
        {
            if (m_RightPointer)
            {
                // The enum's integer selects the clip, e.g. Shoot uses index 1.
                m_RightPointer.EventForceFeedback(m_FFHaptics[(int)type]);
            }
        }
        else
        {
            if (m_LeftPointer)
            {
                m_LeftPointer.EventForceFeedback(m_FFHaptics[(int)type]);
            }
        }
    }


    void UpdateMixedRealityCam()
    {
        // Reads DeviceObjectZero's pose in tracking space at the render step, then converts it to
        // world space for the mixed-reality camera each frame.
        OVRPose trackingSpacePose = OVRPlugin.GetNodePose(OVRPlugin.Node.DeviceObjectZero, OVRPlugin.Step.Render).ToOVRPose();
        OVRPose worldSpacePose = trackingSpacePose.ToWorldSpacePose();
        //Set Rotation and Position Location for Recorder Emulation
        m_MixedRealityCameraTransform.transform.position = worldSpacePose.position;
        m_MixedRealityCameraTransform.transform.rotation = worldSpacePose.orientation;
    }
}
