using UnityEngine;

/// <summary>
/// A bullet that flies straight along its forward; what it hits reads its damage.
/// </summary>
public class BulletBehaviour : MonoBehaviour
{
    public float damage = 10f;
    public float speed = 40f;

    [HideInInspector]
    public Vector3 startingPosition;

    /// <summary>
    /// Taken in Start, as the weapon places and aims the bullet after creating it.
    /// </summary>
    private void Start()
    {
        startingPosition = transform.position;
    }

    /// <summary>
    /// Moved with the physics steps, so a fast bullet does not pass a body between two checks.
    /// </summary>
    private void FixedUpdate()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
