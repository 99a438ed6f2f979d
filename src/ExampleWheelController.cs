/*
 * Spins a Rigidbody about its local X axis while the up or down arrow is held, and feeds that spin
 * into a shader value on an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    private static class Uniforms
    {
        /// <summary>
        /// Looked up once so the per-frame SetFloat avoids a string lookup.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    private Rigidbody m_Rigidbody;
    public float acceleration;

    public Renderer motionVectorRenderer;


    // Start is called before the first frame update
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    // Update is called once per frame
    void Update()
    {
        // using GetKey() instead of GetKeyDown() guarantees movement
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration);

        // Scales spin so 100, the cap set in Start, maps to 1, then clamps to plus or minus 0.25.
        // For example, -20 on X gives 0.2.
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
    }
}
