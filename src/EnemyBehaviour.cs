/*
 * Drives a hostile character that spots the player, turns toward them, walks until in range and
 * then fires. It dies from bullets, cars or an outside EnemyDie call. Each frame while alive, Live
 * picks idle, move or shoot from the detection checks and then applies gravity through the
 * CharacterController. Death is one-way: isAlive going false stops Update, trigger handling and
 * repeat deaths, and the body either ragdolls or plays the die animation before timed destruction.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(CapsuleCollider))]
public class EnemyBehaviour : MonoBehaviour {

    readonly int speedHash = Animator.StringToHash("EnemySpeed");
    readonly int turnHash = Animator.StringToHash("EnemyTurn");
    readonly int dieHash = Animator.StringToHash("Die");

    [Header("Positions of visions")]
    public List<Transform> enemyVisionPosition;
    [Header("Blood effect")]
    public ParticleSystem bloodEffect;
    [Header("Weapon")]
    public GameObject weapon;
    WeaponBehavior weaponBehaviour;

    [Header("Sounds")]
    public AudioSource stepSoundLeftLeg;
    public AudioSource stepSoundRightLeg;

    [Header("Items that will be unattached when die")]
    public Transform[] items;
    
    [Space]
    public bool isRagdolled = false;

    CapsuleCollider capsuleCollider;
    CharacterController characterController;
    Animator animator;

    GameObject player;
    PlayerBehaviour playerBehaviour;

    /// <summary>
    /// One eighth of the controller height, set in Start and used to scale bullet damage by hit
    /// height.
    /// </summary>
    float oneBodyPart;
    float damage;

    float vSpeed = 0f;
    Vector3 moveDirection;
    bool isAlive = true;
    float XP = 100f;

    [Space]
    public float enemyDieTime = 5f;
    /// <summary>
    /// Strafe flags for ShootToPlayer: left starts true so the first turn goes left, and both stay
    /// false while an Invoke is pending.
    /// </summary>
    bool left = true;
    bool right = false;

    bool canShoot;
    [Header("Player detection parametres")]
    public float playerRadiusDetect = 100f;
    public float maxShootRadius = 20f;
    public float minShootRadius = 15f;
    float gravity = 9.8f;
    float minNoiseDetection = 1f;
    float maxAngle = 80f;

    void Start() {
        // Ragdoll bodies start kinematic so the animator, not physics, moves the skeleton until
        // EnemyDie releases them.
        if (isRagdolled) {
            Rigidbody[] rigidBodies = GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody r in rigidBodies) {
                r.isKinematic = true;
            }

        }

        player = GameObject.FindWithTag("Player");
        if (!player) {
            Debug.LogError("EnemyBehaviour: no Player found in the game.");
        }
        playerBehaviour = player.GetComponent<PlayerBehaviour>();
        animator = GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // The capsule is a trigger so player bullets and cars reach OnTriggerEnter instead of
        // being blocked.
        capsuleCollider.isTrigger = true;

        oneBodyPart = characterController.height / 8f;
        weaponBehaviour = weapon.GetComponent<WeaponBehavior>();
    }

    void Update() {
        if (isAlive) {
            Live();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (isAlive) {
            if (other.tag.Equals("PlayerBullet")) {
                bloodEffect.Play();

                // Damage grows with how high the hit point sits above the enemy's pivot, counted
                // in eighths of controller height: with height 2, oneBodyPart is 0.25, so a hit
                // 1.5 above the pivot multiplies the bullet's damage by 6. The point comes from
                // the player's current weapon.
                damage = (playerBehaviour.GetCurrentWeaponBehaviour().GetCollisionPoint().y - transform.position.y) / oneBodyPart * other.gameObject.GetComponent<BulletBehaviour>().damage;
                XP -= damage;

                if (XP <= 0f) {
                    EnemyDie();
                }

                Destroy(other.gameObject);
            } else if (other.tag.Equals("Car")) {
                EnemyDie();
            }

        }

    }
    public void EnemyDie() {
        // Guard makes death run once, since a grenade, a car and a bullet can all call it.
        if (isAlive) {
            isAlive = false;

            if (playerBehaviour) {
                playerBehaviour.AddCash();
            }
            

            characterController.enabled = false;
            capsuleCollider.enabled = false;

            if (gameObject.GetComponent<RadarableObject>()) {
                gameObject.GetComponent<RadarableObject>().DestroyRadarObject();
            }

            if (isRagdolled) {
                animator.enabled = false;

                Rigidbody[] rigidBodies = GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody r in rigidBodies) {
                    r.isKinematic = false;
                }
            } else {
                animator.SetTrigger(dieHash);
            }

            // Each listed item is unparented and given physics so it drops on its own; every item
            // needs a Rigidbody.
            for (int i = 0; i < items.Length; i++) {
                items[i].parent = null;
                items[i].GetComponent<Rigidbody>().isKinematic = false;
                Destroy(items[i].gameObject, enemyDieTime);
            }

            Destroy(gameObject, enemyDieTime);
            Destroy(bloodEffect.gameObject, bloodEffect.main.duration);
        }
        
    }

    void Live() {

        if (isAlive) {

            if (playerBehaviour.IsAlive && (playerBehaviour.IsDrivingCar || DetectPlayer())) {
                LookAtPlayer();

                if (CanShoot() && !GameManager.Instance.IsGameStopped) {
                    ShootToPlayer();
                } else {
                    MoveToPlayer();
                }


            } else {
                Idle();
            }

            UpdateEnemyGravity();
        }

    }

    void UpdateEnemyGravity() {
        if (characterController.isGrounded) {
            // A small constant downward speed on the ground keeps the controller pressed to the
            // floor so isGrounded stays true next frame.
            vSpeed = -1f;
        } else {
            vSpeed -= gravity * Time.deltaTime;
        }

        // Only the vertical component is ever set, so this Move changes height alone. A negative
        // controller velocity is subtracted back out: falling at -3 with vSpeed -4 gives -4 + 3 =
        // -1.
        moveDirection.y = vSpeed - Mathf.Min(0, characterController.velocity.y);
        characterController.Move(moveDirection * Time.deltaTime);
    }

    void LookAtPlayer() {
        transform.LookAt(player.transform.position);
        transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

        foreach (Transform t in enemyVisionPosition) {
            t.LookAt(player.transform.position + new Vector3(0f, 1f, 0f));
        }
    }

    void Idle() {
        animator.SetFloat(speedHash, 0f);
        animator.SetFloat(turnHash, 0f);
        characterController.Move(Vector3.zero);
    }

    void MoveToPlayer() {
        animator.SetFloat(speedHash, 1f);
        animator.SetFloat(turnHash, 0f);
    }

    void ShootToPlayer() {
        animator.SetFloat(speedHash, 0f);

        weaponBehaviour.Fire(player.transform.position + new Vector3(0f, 1f, 0f));

        if (left) {
            left = false;
            right = false;
            // Invoke finds the method by name, so Right and Left must keep these exact names; the
            // random 0.5 to 2 second delay sets how long each strafe lasts.
            Invoke("Right", Random.Range(0.5f, 2f));
            animator.SetFloat(turnHash, -1f);
        } else if (right) {
            right = false;
            left = false;
            Invoke("Left", Random.Range(0.5f, 2f));
            animator.SetFloat(turnHash, 1f);
        }



    }

    void Left() {
        left = true;
    }

    void Right() {
        right = true;
    }

    bool CanShoot() {
        // Min must run before max, because the max check only narrows the value the min check set;
        // the result is true only when the distance is within both radii.
        AtMinShootDistation();
        AtMaxShootDistation();
        return canShoot;
    }

    void AtMinShootDistation() {
        canShoot = DistaceToPlayer() <= minShootRadius;
    }

    void AtMaxShootDistation() {
        canShoot &= DistaceToPlayer() <= maxShootRadius;
    }
    
    bool DetectPlayer() {

        if (PlayerRadiusNotice()) {

            if (PlayerRayNotice()) {
                if (PlayerVisionNotice() || PlayerNoiseNotice()) {
                    return true;
                }
            }
        }

        return false;
    }

    bool PlayerRayNotice() {
        RaycastHit hit;

        foreach (Transform t in enemyVisionPosition) {
            // Rays go from every vision point to two heights on the player, 0.5 and 1 unit above
            // the pivot. The first ray whose nearest hit carries the player's tag counts, and the
            // vision points stay rotated afterwards.
            t.LookAt(player.transform.position + new Vector3(0f, 0.5f, 0f));

            if (Physics.Raycast(t.position, t.forward, out hit)) {
                if (hit.collider.gameObject.tag == player.tag) {
                    return true;
                }
            }

            t.LookAt(player.transform.position + new Vector3(0f, 1f, 0f));
            if (Physics.Raycast(t.position, t.forward, out hit)) {
                if (hit.collider.gameObject.tag == player.tag) {
                    return true;
                }
            }
        }

        return false;
    }

    bool PlayerNoiseNotice() {
        // Noise falls off with distance: noise 10 at 8 units gives 1.25 and is heard, while at 12
        // units it gives about 0.83 and is not.
        return GetPlayerNoise() / DistaceToPlayer() >= minNoiseDetection;
    }

    float GetPlayerNoise() {
        return playerBehaviour.Noise;
    }

    bool PlayerRadiusNotice() {
        return DistaceToPlayer() <= playerRadiusDetect;
    }

    float DistaceToPlayer() {
        return Vector3.Distance(transform.position, player.transform.position);
    }

    bool PlayerVisionNotice() {
        Vector3 targetDir = player.transform.position - transform.position;

        float angle = Vector3.Angle(targetDir, transform.forward);

        // Vector3.Angle gives 0 to 180 degrees, so with maxAngle 80 the cone spans 160 degrees
        // around forward. The direction includes the height difference.
        return Mathf.Abs(angle) <= maxAngle;
    }

    void LeftLeg() {
        stepSoundLeftLeg.Play();
    }

    void RightLeg() {
        stepSoundRightLeg.Play();
    }
}
