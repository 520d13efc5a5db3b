/*
 * Keeps a marker within a fixed radius of the player on the horizontal plane. When the player is
 * farther away, the marker sits on that circle, pointing toward its true spot. The true spot is
 * captured each time the object is enabled, and its height is kept throughout.
 */
using UnityEngine;

public class Icon : MonoBehaviour {

    #region Private Variables

    private Transform m_PlayerTransform = null;
    private Vector3 m_InitialPosition;

    [SerializeField]
    private float m_MaxIconDistance = 40f;

    #endregion

    #region Methods

    private void OnEnable()
    {
        if (m_PlayerTransform == null)
        {
            m_PlayerTransform = GameManager.Instance.Player.transform;
        }
        m_InitialPosition = transform.position;
    }

    private void OnDisable()
    {
        transform.localPosition = new Vector3(0, m_InitialPosition.y, 0);
    }

    private void Update()
    {
        if (m_PlayerTransform == null)
        {
            return;
        }

        Vector3 playerPos = new Vector3(m_PlayerTransform.position.x, m_InitialPosition.y, m_PlayerTransform.position.z);
        float playerDistance = Vector3.Distance(m_InitialPosition, playerPos);

        if (playerDistance < m_MaxIconDistance)
        {
            transform.position = m_InitialPosition;
        }
        else
        {
            // Example: the spot is at (100, y, 0), the player is at (0, _, 0) and the radius is
            // 40. The direction is (1, 0, 0), so the marker lands at (40, y, 0).
            Vector3 playerDirection = (m_InitialPosition - playerPos).normalized;
            Vector3 calculatedPosition = m_PlayerTransform.position + m_MaxIconDistance * playerDirection;
            calculatedPosition.y = m_InitialPosition.y;
            transform.position = calculatedPosition;
        }
    }

    #endregion

}
