using UnityEngine;

/// <summary>
/// Holds the object's map icon, a child drawn by the mini map camera.
/// </summary>
public class RadarableObject : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Icon = null;

    /// <summary>
    /// Removes the icon, so the object leaves the map.
    /// </summary>
    public void DestroyRadarObject()
    {
        Destroy(m_Icon);
    }
}
