/*
 * Runs in LateUpdate after animation, turning the chest bone toward target and then rotating it by
 * a fixed Euler offset, but only while PlayerBehaviour reports IsAiming (not reloading or
 * throwing).
 */
using UnityEngine;

// script attached to the player's spine bone to support hands IK position and rotation
public class PlayerHandsBahaviour : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public Transform chest;
    private PlayerBehaviour playerBehaviour;

    #region MAIN_METHODS
    void Start()
    {
        playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
        if (!playerBehaviour)
        {
            Debug.LogError("PlayerHandBehaviour: no PlayerBehaviour attached to the gameObject.");
        }
    }

    private void LateUpdate()
    {
        if (playerBehaviour.IsAiming)
        {
            chest.LookAt(target.position);
            chest.rotation = chest.rotation * Quaternion.Euler(offset);
        }
    }
    #endregion
}
