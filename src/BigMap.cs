/*
 * Drives a full-screen map view through a dedicated orthographic camera. Enabling shows the camera
 * at its widest size, and the zoom buttons step the orthographic size between two bounds.
 * m_MinMapSize is the largest size and m_MaxMapSize the smallest. Pointer down records the
 * camera's position as the drag origin. Each drag frame adds scaled, negated mouse movement to
 * that origin, mapping mouse X to world x and mouse Y to world z, so the pan stays relative to
 * where the press began.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BigMap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    [SerializeField]
    private Camera m_BigMapCamera;

    [SerializeField]
    private float m_MinMapSize = 2.5f;

    [SerializeField]
    private float m_MaxMapSize = 0.5f;

    [SerializeField]
    private float m_Zoom = 10f;

    [SerializeField]
    private float m_MapMoveSpeed = 5f;

    private Vector3 m_Offset, m_CurrentMapStartPosition, m_CurrentScreenPoint;

    private void OnEnable()
    {
        m_BigMapCamera.orthographicSize = m_MinMapSize;
        m_BigMapCamera.gameObject.SetActive(true);
        m_CurrentMapStartPosition = m_BigMapCamera.transform.localPosition;
    }

    public void OnBackClick()
    {
        m_BigMapCamera.gameObject.SetActive(false);
    }

    public void OnZoomInClick()
    {
        if (m_BigMapCamera.orthographicSize > m_MaxMapSize)
        {
            // With the defaults, 2.5 - 10 = -7.5 clamps to 0.5, so one click reaches full zoom.
            // Zooming out mirrors this back to 2.5.
            m_BigMapCamera.orthographicSize = Mathf.Max(m_BigMapCamera.orthographicSize - m_Zoom, m_MaxMapSize);
        }
    }

    public void OnZoomOutClick()
    {
        if (m_BigMapCamera.orthographicSize < m_MinMapSize)
        {
            m_BigMapCamera.orthographicSize = Mathf.Min(m_BigMapCamera.orthographicSize + m_Zoom, m_MinMapSize);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        m_Offset = m_BigMapCamera.transform.localPosition;
        m_CurrentScreenPoint = Vector3.zero;
    }

    public void OnDrag(PointerEventData data)
    {
        m_CurrentScreenPoint += new Vector3(-Input.GetAxis("Mouse X"), 0, -Input.GetAxis("Mouse Y")) * m_MapMoveSpeed;
        Vector3 newPos = m_Offset + m_CurrentScreenPoint;
        m_BigMapCamera.transform.localPosition = newPos;
    }

    public void OnPointerUp(PointerEventData data)
    {

    }

}
