using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    // Variables
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    // Use this for initialization
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised above Unity's default of 7 rad/s so the wheel can spin fast enough for the motion
        // shader to show.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    // Update is called once per frame
    void Update()
    {
        // Moving wheel
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Compute an approximation for the amount of motion to apply to the wheels via shaders
        float offset = -m_Rigidbody.angularVelocity.x / 100f;

        // Offset is the x spin negated and divided by 100, then clamped to ±0.25. For example, 40
        // rad/s gives -0.4, which is sent as -0.25.
        if (motionVectorRenderer)
        {
            // Renderer.material gives this renderer its own material copy, so other wheels are
            // unaffected.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(offset, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        /// <summary>
        /// Looked up once, so the per-frame SetFloat avoids a string lookup.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
