using UnityEngine;

/// <summary>
/// Drives the car's Rigidbody with the player's movement input while the brake is off: vertical
/// input forward and back, horizontal input steers. A parked car starts braked.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class WheelDrive : MonoBehaviour
{
    public float maxSpeed = 20f;
    public float steeringSpeed = 60f;

    private Rigidbody m_Rigidbody;
    private InputController m_InputController;
    private bool m_IsBraking = true;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        m_InputController = GameObject.FindWithTag("InputController").GetComponent<InputController>();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_IsBraking)
        {
            return;
        }

        transform.Rotate(new Vector3(0f, m_InputController.HorizontalMovementVar * steeringSpeed * Time.deltaTime, 0f));
        Vector3 velocity = transform.forward * m_InputController.VerticalMovementVar * maxSpeed;
        velocity.y = m_Rigidbody.velocity.y;
        m_Rigidbody.velocity = velocity;
    }

    /// <summary>
    /// Stops the car and holds it until the brake is released.
    /// </summary>
    public void Brake()
    {
        m_IsBraking = true;
        m_Rigidbody.velocity = Vector3.zero;
    }

    public void DeactivateBrake()
    {
        m_IsBraking = false;
    }
}
