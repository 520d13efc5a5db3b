/*
 * Each frame, points the minimap camera straight down, turns it with the player camera's yaw and
 * centres it over the player at its own height.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour {

    #region Private Variables

    [SerializeField]
    private Transform m_PlayerCam = null;

    [SerializeField]
    private Transform m_MapCam = null;

    private Transform m_Player;

    #endregion

    #region Methods

    private void Start()
    {
        m_Player = GameManager.Instance.Player.transform;
    }

    private void Update()
    {
        if (m_Player != null)
        {
            m_MapCam.rotation = Quaternion.Euler(90f, m_PlayerCam.eulerAngles.y, 0f);
            m_MapCam.position = new Vector3(m_Player.position.x, m_MapCam.position.y, m_Player.position.z);
        }
    }

    #endregion

}
