using UnityEngine;

/// <summary>
/// Arrow keys spin the wheel, and its spin rate drives a scrolling-texture shader.
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    private static class Uniforms
    {
        /// <summary>
        /// Looked up once so each frame avoids hashing the property name.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // The division by 100 below assumes this cap, so change both together.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Up takes priority when both arrows are held.
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // We want to pass the speed of the wheel to the shader that moves the texture to fake a moving wheel
        // We must divide the speed by 100 because the max angular velocity of the rigidbody is 100
        // And we clamp so that if the wheels turn too fast they won't appear to moving too fast
        var speed = -m_Rigidbody.angularVelocity.x / 100f;
        // E.g. an angularVelocity.x of -50 gives 0.5, which is sent as 0.25.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(speed, -0.25f, 0.25f));
    }
}
