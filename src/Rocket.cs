/*
 * Motion state Shield writes each physics step; PowerUp sets m_ForceFeedback.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public Vector3 m_CurrSpeed = Vector3.zero;
    public Vector3 m_PrevPos = Vector3.zero;
    public Vector3 m_CurrPos = Vector3.zero;
    public float m_ForceFeedback = 0.0f;
}
