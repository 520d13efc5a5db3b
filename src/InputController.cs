using UnityEngine;

/// <summary>
/// Reads the movement, view and button input, finds what the crosshair is on, and shows the input
/// hints and controls.
/// </summary>
public class InputController : MonoBehaviour
{
    #region Private Variables

    [SerializeField]
    private GameObject m_ReloadUI = null;

    [SerializeField]
    private GameObject m_AvailableCarUI = null;

    [SerializeField]
    private GameObject m_OnFootControls = null;

    [SerializeField]
    private GameObject m_CarControls = null;

    private GameObject m_HitObject;
    private string m_HitObjectTag = "";
    private Vector3 m_PositionWhereToFire = Vector3.zero;

    #endregion

    #region Properties

    public float HorizontalMovementVar
    {
        get { return Input.GetAxis("Horizontal"); }
    }

    public float VerticalMovementVar
    {
        get { return Input.GetAxis("Vertical"); }
    }

    public float HorizontalRotationVar
    {
        get { return Input.GetAxis("Mouse X"); }
    }

    public float VerticalRotationVar
    {
        get { return Input.GetAxis("Mouse Y"); }
    }

    /// <summary>
    /// Held down; the other buttons count only in the frame they are pressed, so a held button
    /// does not toggle again.
    /// </summary>
    public bool FirePressed
    {
        get { return Input.GetButton("Fire1"); }
    }

    public bool JumpPressed
    {
        get { return Input.GetButtonDown("Jump"); }
    }

    public bool ReloadPressed
    {
        get { return Input.GetButtonDown("Reload"); }
    }

    public bool IsCrouchPressed
    {
        get { return Input.GetButtonDown("Crouch"); }
    }

    public bool IsScopePressed
    {
        get { return Input.GetButtonDown("Scope"); }
    }

    public bool IsUsePressed
    {
        get { return Input.GetButtonDown("Use"); }
    }

    public bool IsGrenadeThrowingStart
    {
        get { return Input.GetButtonDown("Grenade"); }
    }

    public bool IsGrenadeThrow
    {
        get { return Input.GetButtonUp("Grenade"); }
    }

    /// <summary>
    /// Vector3.zero when the crosshair is on nothing.
    /// </summary>
    public Vector3 PositionWhereToFire
    {
        get { return m_PositionWhereToFire; }
    }

    /// <summary>
    /// Empty, never null, when the crosshair is on nothing.
    /// </summary>
    public string HitObjectTag
    {
        get { return m_HitObjectTag; }
    }

    public GameObject HitOjbect
    {
        get { return m_HitObject; }
    }

    #endregion

    #region Methods

    private void Update()
    {
        if (ReloadPressed)
        {
            m_ReloadUI.SetActive(false);
        }

        UpdateCrosshairTarget();
    }

    /// <summary>
    /// Casts the crosshair ray from the main camera along its forward; triggers and the player's
    /// own colliders are passed through.
    /// </summary>
    private void UpdateCrosshairTarget()
    {
        Transform cameraTransform = Camera.main.transform;
        m_HitObject = null;
        m_HitObjectTag = "";
        m_PositionWhereToFire = Vector3.zero;

        foreach (RaycastHit hit in Physics.RaycastAll(cameraTransform.position, cameraTransform.forward))
        {
            if (hit.collider.isTrigger || hit.collider.CompareTag("Player"))
            {
                continue;
            }
            if (m_HitObject == null || hit.distance < Vector3.Distance(cameraTransform.position, m_PositionWhereToFire))
            {
                m_HitObject = hit.collider.gameObject;
                m_HitObjectTag = m_HitObject.tag;
                m_PositionWhereToFire = hit.point;
            }
        }
    }

    public void ShowReloadUI()
    {
        m_ReloadUI.SetActive(true);
    }

    public void ShowAvailableCarUI()
    {
        m_AvailableCarUI.SetActive(true);
    }

    public void DisappearAvailableCarUI()
    {
        m_AvailableCarUI.SetActive(false);
    }

    public void PlayerGetInCar()
    {
        m_OnFootControls.SetActive(false);
        m_CarControls.SetActive(true);
    }

    public void PlayerGetOutCar()
    {
        m_OnFootControls.SetActive(true);
        m_CarControls.SetActive(false);
    }

    #endregion
}
