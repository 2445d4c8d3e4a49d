/*
 * Each LateUpdate, this can pin the object to its parent's position, or to m_Parent's, plus
 * m_BaseShift. It then turns the object so its +z faces the main camera around the vertical axis,
 * optionally pitching toward the camera too, either snapping or easing into the new rotation.
 */
using UnityEngine;



public class TurnFaceToCamera : MonoBehaviour
{
    public bool m_StabilizePos = true;
    public float m_StabilizeRot = 1;
    public bool m_StabilizeXRot = false;
    public Vector3 m_BaseShift = Vector3.zero;

    private Camera m_Camera;
    public GameObject m_Parent;

    void Start()
    {
        m_Camera = Camera.main;
    }

    void LateUpdate()
    {
        // Camera.main is read only in Start, so if no main camera existed then, this component
        // stays idle.
        if(!m_Camera)
        {
            return;
        }

        if(m_StabilizePos)
        {
            if (!m_Parent)
            {
                // With m_Parent unset, this needs the transform to have a parent.
                transform.position = transform.parent.position + m_BaseShift;
            }
            else
            {
                transform.position = m_Parent.transform.position + m_BaseShift;
            }
        }

        if (m_StabilizeRot > 0)
        {
            Vector3 loc = (m_Camera.transform.position - transform.position).normalized;
            // Atan2(x, z) gives the yaw that points +z at the camera. Asin(-y) tilts +z up when
            // the camera is above.
            float yaw = Mathf.Atan2(loc.x, loc.z) * 180.0f / Mathf.PI;
            float pitch = m_StabilizeXRot ? (Mathf.Asin(-loc.y) * 180.0f / Mathf.PI): 0;

            Quaternion rot = Quaternion.Euler(pitch, yaw, 0);
            
            // Values between 0 and 1 ease toward the target; e.g. 0.5 at 60 fps moves about 0.17
            // of the way each frame. A value of 1 or more snaps.
            if (m_StabilizeRot < 1)
            {
                rot = Quaternion.Lerp(transform.rotation, rot, Mathf.Clamp01(Time.deltaTime * m_StabilizeRot * 20));
            }
            transform.rotation = rot;
        }

    }

}
