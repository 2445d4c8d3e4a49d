/*
 * Spins a rigidbody about its X axis while an arrow key is held, and passes its spin rate, scaled
 * and clamped, to a material as a motion amount.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class ExampleWheelController : MonoBehaviour
{
	public float acceleration;
	public Renderer motionVectorRenderer;
    Rigidbody m_Rigidbody;

    static class Uniforms
	{	
		internal static readonly int _MotionAmount   = Shader.PropertyToID("_MotionAmount");
	}
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0f, 0f), ForceMode.Acceleration);

        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0f, 0f), ForceMode.Acceleration);
        
        // Dividing by the angular velocity cap of 100 set in Start scales the spin to about -1..1;
        // an x velocity of -20 gives 0.2, and any amount is clamped to ±0.25 below.
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100.0f;

        if (motionVectorRenderer)
        	motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -.25f, .25f));
    }
}
