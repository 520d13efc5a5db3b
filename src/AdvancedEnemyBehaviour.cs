using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// This script controls the behaviour of an enemy in the game

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(CapsuleCollider))]

public class AdvancedEnemyBehaviour : MonoBehaviour {

	public Transform empty;
	[Header("Positions of visions")]
	public List<Transform> enemyVisionPosition;
	[Header("Blood effect")]
	public ParticleSystem bloodEffect;
	[Header("Weapon")]
	public GameObject weapon; 
	private WeaponBehavior weaponBehaviour;
	public float aimTime; // the time to aim on the player before shoot
	[Header("Sounds")]
	public AudioSource stepSoundLeftLeg;
	public AudioSource stepSoundRightLeg;
	[Header("Items that will be unattached when die")]
	public Transform[] items;
	[Space]
	public bool isRagdolled;

	// Components
	private CapsuleCollider capsuleCollider;
	private CharacterController characterController;
	private Animator animator;
	private NavMeshAgent agent;

	// Player modules
	private GameObject player;
	private PlayerBehaviour playerBehaviour;

	// Private variables
	private float oneBodyPart; // part for damage calculation
	private float damage; // damage that current enemy receives
	private Vector3 previousPlayerPosition; // previuos player position
	private Vector3 previousFirePlayerPosition; // previuos player position
	private bool canShoot;
	private bool canLookAtPlayer;

	// Player detection parametres
	[Header("Player detection parametres")]
	public float minShootRadius = 40f; // radius to be able to shoot
	// Enemy animation
	private readonly int speedHash = Animator.StringToHash("EnemySpeed");
	private readonly int turnHash = Animator.StringToHash("EnemyTurn");
	private readonly int dieHash = Animator.StringToHash("Die");
	[Space]
	public float enemyDieTime = 5f; // time after enemy die and he will be deleted
	private bool isAlive = true;
	private float XP = 100f; // enemy life value
	
	// gravity
	private float vSpeed; // vertical speed (is in use with gravity)
	private Vector3 moveDirection;

	private bool atDestination = true; // checking if enemy is at destination point
	private bool isMoving = true; // checking if enemy is moving

	// Enemy details
	private float gravity = 9.8f; //  gravity
	private float maxAngle = 80f;


	void Start () {
		agent = GetComponent<NavMeshAgent>();
		// The agent only plans the path. This script turns the body itself, and the
		// CharacterController does the moving.
		agent.updatePosition = false;
		agent.updateRotation = false;

		if(isRagdolled){
			// Ragdoll bodies stay kinematic while alive so the animator drives them. EnemyDie
			// releases them.
			Rigidbody[] rigidBody = GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody rigid in rigidBody) {
				rigid.isKinematic = true;
			}
		}

		// getting player and his behaviour
		player = GameObject.FindWithTag("Player");
		if (!player){ 
			Debug.LogError("AdvancedEnemyBehaviour: no Player found in the game.");
		}
		playerBehaviour = player.GetComponent<PlayerBehaviour>();

		// getting components
		animator = GetComponent<Animator> ();
		characterController = GetComponent<CharacterController> ();
		capsuleCollider = GetComponent<CapsuleCollider> ();
		capsuleCollider.isTrigger = true;

		// initialize parametres for calculating damages
		oneBodyPart = characterController.height / 8;
		
		// get weapons behaviour
		weaponBehaviour = weapon.GetComponent<WeaponBehavior>();
		// shootFrequency minus aimTime is used as an Invoke delay, so aimTime must lie between 0
		// and shootFrequency.
		if(aimTime > weaponBehaviour.shootFrequency || aimTime < 0f){
			Debug.LogError("AdvancedEnemyBehaviour: aimTime has to be more than 0 and less than WeaponBehaviour.shootFrequency");
		}
	}
	
	
	void Update () {
		if (isAlive){
			Live(); // make enemy alive
		}
	}

	// when bullet hits the enemy
	void OnTriggerEnter(Collider other){
		if (isAlive){
			// check the type of the bullet
			if (other.tag.Equals("PlayerBullet")){
				// enemy bleeds
				bloodEffect.Play();
				// The hit height comes from the player's current weapon collision point, not from
				// where the bullet touched this collider.
				damage = (playerBehaviour.GetCurrentWeaponBehaviour().GetCollisionPoint().y - transform.position.y)
				/ oneBodyPart
				* other.gameObject.GetComponent<BulletBehaviour>().damage;
				XP -= damage;
				if (XP <= 0f){ // when enemy XP is less than 0
					EnemyDie();
				}
				Destroy(other.gameObject); // delete bullet

			} else if (other.tag.Equals("Car")){ // when enemy is hit by car
				EnemyDie();
			}
		}
	}

	// function for logic of enemy's death
	public void EnemyDie(){
		// Guards against a second death, for example a bullet and a car in the same frame, so cash
		// is added only once.
		if (isAlive){
			// stop enemy work 
			isAlive = false;
			if (playerBehaviour){
				// add cash to player
				playerBehaviour.AddCash();
			}
			characterController.enabled = false;
			capsuleCollider.enabled = false;
			agent.enabled = false;

			if (gameObject.GetComponent<RadarableObject>()){
				gameObject.GetComponent<RadarableObject>().DestroyRadarObject();
			}

			// play death animation
			if(isRagdolled){
				animator.enabled = false;
				Rigidbody[] rigidBody = GetComponentsInChildren<Rigidbody>();
				foreach (Rigidbody rigid in rigidBody) {
					rigid.isKinematic = false;
				}
			}else{
				animator.SetTrigger(dieHash);
			}
			// detach items from enemy and delete them
			for (int i=0; i<items.Length; i++){
				items[i].parent = null;
				items[i].GetComponent<Rigidbody>().isKinematic = false;
				Destroy(items[i].gameObject, enemyDieTime);
			}
			// delete all object with enemyDieTime
			Destroy(gameObject, enemyDieTime);
			// The blood effect is removed after one run of its particles, which may be sooner than
			// the enemy.
			Destroy(bloodEffect.gameObject, bloodEffect.main.duration);
		}
	}

	// function where all logic is operated
	private void Live (){
		if (playerBehaviour.IsAlive){
			// Noise takes precedence over vision. A heard player is chased to the position where
			// it was heard.
			if (PlayerNoiseNotice()){ //checking if player is near and making noise
				if (PlayerRayNotice() && minShootRadius > DistaceToPlayer()){ // checking visability and distance to player
					ShootToPlayer();
					atDestination = true;
				}else {
					isMoving = true;
					atDestination = false;
					//calculating path to player
					previousPlayerPosition = player.transform.position;
				}
				
			}else if (PlayerVisionNotice()){ //player in enemy vison
				if (PlayerRayNotice()){ // player is at visableble position
					if (minShootRadius > DistaceToPlayer()){ // player is at shootable distance
						ShootToPlayer();
						atDestination = true;
					} else{ // make move to player
						isMoving = true;
						atDestination = false;
						//calculating path to player
						previousPlayerPosition = player.transform.position;
					}
				}else{
					if(!isMoving){ // then make move to player
						isMoving = true;
						atDestination = false;
						//calculating path to player
						previousPlayerPosition = player.transform.position;
					}
					else if (atDestination){ //at destination player vanished
					}
				
				}
			} else { // idle when there aren't any players
				Idle();
			} 
			if (!atDestination){ // check if already at destination
        		agent.isStopped = false;
        		MoveToPlayer(); // move to previosly calculated position of player
			} else {
				agent.isStopped = true;
			}
		} else { // player is dead
			Idle();
		}
		UpdateEnemyGravity(); // update enemy gravity
	}

	private void ShootToPlayer(){
		animator.SetFloat(speedHash, 0f);
		animator.SetFloat(turnHash, 0f);

		// isMoving is true only on the first shooting frame after chasing, which restarts the aim
		// cycle.
		if(isMoving){ // first time enemies sees a player
			isMoving = false;	
			canShoot = false;	
			canLookAtPlayer = true;
			// Firing cycle: the enemy tracks the player for shootFrequency minus aimTime, then
			// holds that position for aimTime, then may fire. With shootFrequency 2 and aimTime
			// 0.5, it tracks for 1.5 s and holds for 0.5 s.
			Invoke("CantLookAtPlayer", weaponBehaviour.shootFrequency-aimTime); // helps not look at player while cannot shoot
		}

		if (canLookAtPlayer){
			previousFirePlayerPosition = player.transform.position;
		LookAtPlayer();
		}

		if (canShoot && weaponBehaviour.CanShoot){ // if enemy can shoot
			Invoke("CantLookAtPlayer", weaponBehaviour.shootFrequency-aimTime); // helps not look at player while cannot shoot
			canLookAtPlayer = true;
			// Aims at the position saved when tracking stopped, so a player who moves during
			// aimTime is missed.
			weaponBehaviour.Fire(previousFirePlayerPosition + new Vector3(0f, 1f, 0f)); // shoot
		}
	}


	// makes that enemy cannot look at player
	private void CantLookAtPlayer(){
		canLookAtPlayer = false;
		Invoke("CanShootAvailable", aimTime);
	}

	private void CanShootAvailable(){
		canShoot = true;
	}

	// enemy move to player function
	private void MoveToPlayer(){
		agent.SetDestination(previousPlayerPosition);
        if (agent.remainingDistance > agent.stoppingDistance){
			animator.SetFloat(speedHash, 1f);
			animator.SetFloat(turnHash, 0f);
			// move and rotate
			empty.LookAt(agent.nextPosition);
			transform.rotation = Quaternion.Slerp (transform.rotation, empty.rotation, Time.deltaTime * 2);	
			atDestination = false;
		} else {
			// idle, when arrives to player
			atDestination = true;
			Idle();
		}
		// The agent's own position is set back to the body, which moves on its own.
		agent.nextPosition = transform.position;
	}
		

	// update gravity for enemy
	void UpdateEnemyGravity(){
		if (characterController.isGrounded) {
            // A small downward speed while grounded keeps isGrounded true on the next Move.
            vSpeed = -1f;
        }
        else{
            vSpeed -= gravity * Time.deltaTime;
        }
		moveDirection.y = vSpeed - Mathf.Min(0f, characterController.velocity.y);
		characterController.Move(moveDirection * Time.deltaTime);
	}

	// rotate enemy to player when shoots
	private void LookAtPlayer(){
		transform.LookAt(player.transform.position);
        // Only yaw is kept, so the enemy stays upright when the player is above or below it.
        transform.eulerAngles = new Vector3(0F, transform.eulerAngles.y, 0F);
		foreach(Transform transf in enemyVisionPosition){
			transf.LookAt(player.transform.position + new Vector3(0f, 1f, 0f));
		}
	}

	// enemy idle function
	private void Idle(){
		animator.SetFloat(speedHash, 0f);
		animator.SetFloat(turnHash, 0f);
		characterController.Move(Vector3.zero);

	}

	// check if enemy can visibly notice player
	private bool PlayerRayNotice(){
		RaycastHit hit;
		foreach (Transform transf in enemyVisionPosition){
			// Two rays at 0.5 and 1 above the player's pivot. The first collider hit ends each
			// ray, and any object with the player's tag counts as seen.
			transf.LookAt(player.transform.position + new Vector3(0f, 0.5f, 0f));
			if(Physics.Raycast(transf.position, transf.forward, out hit)){
				if(hit.collider.gameObject.tag == player.tag){
					return true;
			}}

			transf.LookAt(player.transform.position + new Vector3(0f, 1f, 0f));
			if(Physics.Raycast(transf.position, transf.forward, out hit)){
				if(hit.collider.gameObject.tag == player.tag){
					return true;
			}}
		}
		return false;
	}

	// check if enemy can be noticed by noise
	private bool PlayerNoiseNotice(){
		// Noise acts as a hearing radius, and the player is heard when closer than it.
		return playerBehaviour.Noise > DistaceToPlayer();
	}

	private float DistaceToPlayer(){
		return  Vector3.Distance(transform.position, player.transform.position);
	}

	// check if enemy can be noticed by vision
	private bool PlayerVisionNotice(){
		Vector3 dir = player.transform.position - transform.position;
        float angle = Vector3.Angle(dir, transform.forward);
		// The view cone spans maxAngle on either side of forward, 160 degrees in total with the
		// default.
		return Mathf.Abs(angle) <= maxAngle;
	}

	// controls leg steps sounds
	private void LeftLeg(){
		stepSoundLeftLeg.Play();
	}

	private void RightLeg(){
		stepSoundRightLeg.Play();
	}

}
