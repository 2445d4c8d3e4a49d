// Stand-in for the OVRTouchSample TrackedController: reads one controller's triggers from the device.
using UnityEngine;

namespace OVRTouchSample
{
    public class TrackedController : MonoBehaviour
    {
        [SerializeField]
        OVRInput.Controller m_controller;
        float m_PrevTrigger;

        public float Trigger { get { return OVRInput.Get1D(OVRDevice.s_IndexTriggers, m_controller); } }
        public float GripTrigger { get { return OVRInput.Get1D(OVRDevice.s_HandTriggers, m_controller); } }

        /// <summary>True on the frame the trigger goes past 0.5.</summary>
        public bool PressTrigger { get; private set; }

        void Update()
        {
            float trigger = Trigger;
            PressTrigger = trigger > 0.5f && m_PrevTrigger <= 0.5f;
            m_PrevTrigger = trigger;
        }

        /// <summary>The scene's controller for that hand, or a new one.</summary>
        public static TrackedController GetController(OVRInput.Controller controller)
        {
            foreach (TrackedController tc in FindObjectsOfType<TrackedController>())
                if (tc.m_controller == controller)
                    return tc;
            TrackedController created = new GameObject("TrackedController " + controller).AddComponent<TrackedController>();
            created.m_controller = controller;
            return created;
        }
    }
}
