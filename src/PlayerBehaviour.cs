/*
 * Drives the player character each frame. It reads InputController state, moves the
 * CharacterController with its own gravity, and handles firing, reloading, grenades, scope,
 * crouching, ladders and getting into and out of cars, passing the results on to the Animator.
 * Awake chooses the saved weapon and restores its ammo, registers with GameManager as an
 * IGameNotifier, and stores the collider's standing size. Update zeroes movement until UIManager's
 * timer runs, and while driving it only keeps the player on the car seat. Animation events and
 * trigger contacts set or clear the flags (reloading, throwing, jumping, climbing, alive) that
 * allow or block the actions taken in later frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Behaviour connected with player movement and interactions.
[RequireComponent(typeof(CharacterController))]
public class PlayerBehaviour : MonoBehaviour, IGameNotifier
{
    [Header("Camera")]
    public TPSCameraBehaviour cameraBehaviour;
    /// <summary>
    /// Victory camera; it is unparented when the flag is reached, so it stops following the player
    /// while the victory animation plays.
    /// </summary>
    [SerializeField] private Transform m_VictoryCamera;

    [Header("Weapons")]
    public GameObject[] allWeapons;
    /// <summary>
    /// Active weapon; Awake replaces it with the entry of allWeapons whose tag matches the saved
    /// current weapon.
    /// </summary>
    public GameObject weapon;
    private WeaponBehavior weaponBehaviour;

    [Header("Grenade")]
    public GameObject grenadePrefab;
    public Transform grenadePosition;
    public Transform grenadeArmParent;
    /// <summary>
    /// Grenade held in the hand from the start of a throw until the GrenadeStartFlying animation
    /// event releases it.
    /// </summary>
    private GameObject currentGrenade;

    [Header("Sounds")]
    public AudioSource stepSoundLeftLeg;
    public AudioSource stepSoundRightLeg;
    public AudioSource jumpSound;
    public AudioSource painSound;

    [Header("Armor")]
    [Range(0, 1)] public float armor = .5f;

    [Header("Aims UI")]
    public Image peacefulAim;
    public Image enemyAim;

    [Header("UI")]
    public GameObject playerUICash;
    public Slider healthBar;
    public Text bulletsCountText;
    public GameObject clickAmmoText;
    public GameObject ladderUI;
    public GameObject[] disappearingUI;
    public RectTransform bulletHitDirectionImage;
    /// <summary>
    /// Offset of the hit-direction marker on each axis; with 10 it sits at (±10, ±10).
    /// </summary>
    public float directionMultiplier = 10;

    [Header("Character collider heights")]
    public float characterHeightCrouching = 1.2f;
    public Vector3 characterCenterCrouching = new Vector3(0, 0.6f, 0);
    /// <summary>
    /// Standing collider height, captured in Awake so that standing up and leaving a car can
    /// restore it.
    /// </summary>
    private float characterInitialHeight;
    private Vector3 characterInitiaCenter;

    // SINGLETONS REFERENCES
    private InputController inputController;
    private GameManager gameManager;

    /// <summary>
    /// Lowered only by enemy bullet triggers; the health bar slider takes this value directly.
    /// </summary>
    [HideInInspector] public float health = 100f;

    // COMPONENTS
    private CharacterController characterController;
    private Animator animator;

    // CONDITIONS
    private bool isAlive = true;
    private bool isClimbing;
    /// <summary>
    /// One-frame jump request that UpdatePlayerGravity consumes and clears, whereas isJumping
    /// follows the airborne phase for the animator.
    /// </summary>
    private bool isJump;
    private bool isThrowingGrenade;
    private bool isReloading;
    private bool isCrouching;
    private bool isDrivingCar;
    private bool isScoping;
    /// <summary>
    /// Grows by 5 on each AddCash call.
    /// </summary>
    private int earnedCash;
    private bool isAiming;

    // MOVEMENT VARIABLES
    float vSpeed;
    /// <summary>
    /// Downward acceleration in units per second squared, subtracted from vSpeed every frame.
    /// </summary>
    private float gravity = 35;
    private Vector3 moveDirection = Vector3.zero;
    private float turn;
    private float speed;

    // EFFECTS AND SOUNDS
    private bool usedReloadUI = false;

    // CAR VARIABLES
    private VehicleBehaviour currentVechicleBehaviour;

    // OBSERVERS AND NOTIFIER
    private List<IScopeNotifier> scopeNotifiers = new List<IScopeNotifier>();

    // PLAYER NOISE
    private bool isJumping = false;
    /// <summary>
    /// Noise level exposed through Noise and recomputed each frame in UpdatePlayerNoise.
    /// </summary>
    private float noise;

    // ANIMATIONS HASH
    private readonly int speedHash = Animator.StringToHash("PlayerSpeed");
    private readonly int turnHash = Animator.StringToHash("PlayerTurn");
    private readonly int crouchHash = Animator.StringToHash("IsCrouch");
    private readonly int standReloadHash = Animator.StringToHash("StandReload");
    private readonly int standStartGrenadeHash = Animator.StringToHash("StandGrenade");
    private readonly int standThrowGrenadeHash = Animator.StringToHash("ThrowGrenade");
    private readonly int diedHash = Animator.StringToHash("Died");
    private readonly int carHash = Animator.StringToHash("InCar");
    private readonly int aimingHash = Animator.StringToHash("IsAiming");
    private readonly int jumpingHash = Animator.StringToHash("IsJumping");

    // MIN_DISTANCE TO CAR
    private float minCarDistance = 3;

    #region PROPERTIES
    public bool IsDrivingCar
    {
        get { return isDrivingCar; }
    }
    public int EarnedCash
    {
        get { return earnedCash; }
    }
    public bool IsAiming
    {
        get { return isAiming; }
    }
    public bool IsAlive
    {
        get { return isAlive; }
    }
    #endregion

    #region MAIN_METHODS
    private void Awake()
    {
        if (!gameObject.tag.Equals("Player"))
        {
            Debug.LogError("Player: Player has to be tagged as Player.");
        }

        // Preferences are loaded before SaveLoad.GetCurrentWeapon is queried below.
        SaveLoad.LoadPlayerPreferences();
        characterController = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();

        // turn on weapon
        if (allWeapons.Length > 0)
        {
            // Each weapon whose tag matches the saved weapon is activated and the last match
            // becomes weapon; every other one is deactivated.
            foreach (GameObject oneWeapon in allWeapons)
            {
                if (oneWeapon.tag.Equals(SaveLoad.GetCurrentWeapon()))
                {
                    weapon = oneWeapon;
                    weapon.SetActive(true);
                }
                else
                {
                    oneWeapon.SetActive(false);
                }
            }
            // weaponBehaviour is only assigned when allWeapons is non-empty, yet it is read every
            // frame afterwards.
            weaponBehaviour = weapon.GetComponent<WeaponBehavior>();
            // Magazine and reserve counts are restored from the saved purchase record for this
            // weapon's tag.
            weaponBehaviour.bulletsInMag = SaveLoad.GetBoughtWeapon(weapon.tag).BulletsInMagazine;
            weaponBehaviour.bulletsAmount = SaveLoad.GetBoughtWeapon(weapon.tag).BulletsCount;
        }

        if (!GameObject.FindWithTag("GameManager"))
        {
            Debug.LogError("Player: did not find GameManager in the game.");
        }
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        // Registers for the GameStopped, GameResumed and GameEnded callbacks.
        gameManager.AddGameNotifier(this);

        if (!GameObject.FindWithTag("InputController"))
        {
            Debug.LogError("Player: did not find InputController in the game.");
        }
        inputController = GameObject.FindWithTag("InputController").GetComponent<InputController>();

        playerUICash.SetActive(false);

        // Stored before any crouch changes the collider size.
        characterInitialHeight = characterController.height;
        characterInitiaCenter = characterController.center;
    }

    private void Update()
    {
        // if mission didn't start
        if (!UIManager.Instance.isTimerRunning)
        {
            // Resets speed and the animator once so the character idles before the mission timer
            // starts; the speed check stops this from repeating every frame.
            if (speed != 0)
            {
                speed = 0;
                animator.SetFloat(turnHash, 0);
                animator.SetFloat(speedHash, 0);
            }
            return;
        }

        // if game is running
        if (!gameManager.IsGameStopped && isAlive)
        {
            // While driving, the player only follows the seat and waits for the use input to get
            // out; no movement, aiming or shooting runs.
            if (isDrivingCar)
            {
                UpdatePlayerPositionInCar();

                if (inputController.IsUsePressed)
                {
                    GetOutCar();
                }

                return;
            }

            // The order matters: SetAnimatorParameters sets isJump, UpdatePlayerNoise reads it,
            // and UpdatePlayerGravity then applies it and clears it.
            SetAnimatorParameters();
            UpdatePlayerNoise();
            UpdatePlayerGravity();
            UpdateAimingIkSupport();
            UpdateAim();
            UpdateBulletsCount();

            // if near car
            if (CheckNearbyVehicles()) inputController.ShowAvailableCarUI();

            else inputController.DisappearAvailableCarUI();
            
            // Getting in needs the use input while looking at an unexploded car that is closer
            // than minCarDistance.
            if (inputController.IsUsePressed && CheckNearbyVehicles())
            {
                GetInCar();
            }
        }
    }
    #endregion

    #region ANIMATION_EVENTS
    // Events that will run when specific animation is being launched:
    private void JumpingFly()
    {
        // Set from the jump animation, so the next grounded frame in SetAnimatorParameters ends
        // the jump state.
        isJumping = true;
    }

    private void FinishedReloading()
    {
        // Clearing isReloading allows the reload, grenade and scope inputs again.
        weaponBehaviour.ReloadFinished();
        isReloading = false;
    }

    private void GrenadeStartFlying()
    {
        if (currentGrenade != null)
        {
            // The grenade is unparented from the hand, physics is enabled, and it is pushed along
            // the main camera's forward direction.
            currentGrenade.transform.parent = null;
            currentGrenade.GetComponent<Rigidbody>().isKinematic = false;
            currentGrenade.GetComponent<Rigidbody>().AddForce(Camera.main.transform.forward * 2000);
        }
    }

    private void GrenadeThrown()
    {
        // Clearing this flag allows firing, reloading and another grenade, and brings the
        // crosshair back.
        isThrowingGrenade = false;
    }

    private void LeftLeg()
    {
        // Footsteps play only on the ground and never restart a clip that is still playing.
        if (characterController.isGrounded && !stepSoundLeftLeg.isPlaying)
        {
            stepSoundLeftLeg.Play();
        }
    }

    private void RightLeg()
    {
        if (characterController.isGrounded && !stepSoundRightLeg.isPlaying)
        {
            stepSoundRightLeg.Play();
        }
    }
    #endregion

    #region ANIMATIONS_PARAMETERS
    // function that sets all animations parameters
    private void SetAnimatorParameters()
    {

        // Raw horizontal input; it is quantized further down.
        turn = inputController.HorizontalMovementVar;

        // if player want to jump
        if (inputController.JumpPressed && characterController.isGrounded && !isCrouching)
        {
            // A jump is allowed only when grounded and not crouching; isJump is the one-shot
            // impulse, and isJumping plus the animator bool track the jump state.
            isJump = true;
            isJumping = true;
            animator.SetBool(jumpingHash, true);
        }

        // Jump state ends on the first grounded frame after the jump frame.
        else if (characterController.isGrounded && isJumping)
        {
            isJumping = false;
            animator.SetBool(jumpingHash, false);
        }

        // movement
        if (!inputController.FirePressed)
        {
            // While fire is held, speed is not read from input, so it keeps the previous frame's
            // quantized value.
            speed = inputController.VerticalMovementVar;
        }

        // shooting
        else if(inputController.FirePressed && GetCurrentWeaponBehaviour().CanShoot && !isThrowingGrenade)
        {            
            // Scoped weapons with a custom aiming position fire at the hit point of a ray from the
            // scope; if the ray hits nothing, no shot is fired this frame.
            if (isScoping && GetCurrentWeaponBehaviour().useCustomAimingPosition) 
            {
                RaycastHit hitObject;
                if (Physics.Raycast(GetCurrentWeaponBehaviour().scopeFirePosition.position, GetCurrentWeaponBehaviour().scopeFirePosition.forward, out hitObject))
                {
                    GetCurrentWeaponBehaviour().Fire(hitObject.point);
                }
            }
            else
            {
                GetCurrentWeaponBehaviour().Fire(inputController.PositionWhereToFire);
            }
            

            // Recoil is applied only while the magazine still holds bullets after Fire.
            if (GetCurrentWeaponBehaviour().bulletsInMag > 0)
            {
                cameraBehaviour.Recoil(GetCurrentWeaponBehaviour().recoilPitch, GetCurrentWeaponBehaviour().recoilYaw);
            }
        }

        // reload
        if (inputController.ReloadPressed && 
            GetCurrentWeaponBehaviour().CanReload && 
            !isReloading &&
            !isThrowingGrenade && 
            GetCurrentWeaponBehaviour().bulletsInMag != GetCurrentWeaponBehaviour().availableBulletsCount &&
            GetCurrentWeaponBehaviour().bulletsAmount > 0 &&
            GetCurrentWeaponBehaviour().CanReload)
        {
            // Needs a magazine that is not full, spare bullets and no reload or grenade in
            // progress; the FinishedReloading animation event clears isReloading.
            animator.SetTrigger(standReloadHash);
            weaponBehaviour.Reload();
            isReloading = true;
            // Resetting this lets the empty-magazine prompt appear again after this reload.
            usedReloadUI = false;

            // to disable scope
            if (GetCurrentWeaponBehaviour().IsScopeAvailable)
            {
                // The scope is dropped so that observers restore the normal view during the
                // reload.
                ScopeOff();
            }
        }

        // if gun has no bullets but you can reload
        if (GetCurrentWeaponBehaviour().bulletsInMag <= 0 && GetCurrentWeaponBehaviour().bulletsAmount > 0 && !isReloading && !usedReloadUI)
        {
            // Shows the reload prompt once per empty magazine; usedReloadUI stays true until the
            // next reload starts.
            usedReloadUI = true;
            inputController.ShowReloadUI();
        }

        // grenade actions
        if (inputController.IsGrenadeThrowingStart && !isThrowingGrenade && !isReloading)
        {
            if (isScoping)
            {
                ScopeOff();
            }

            // The grenade is spawned under the arm at grenadePosition and made kinematic, so it
            // follows the throwing animation until GrenadeStartFlying.
            animator.SetTrigger(standStartGrenadeHash);
            isThrowingGrenade = true;
            currentGrenade = Instantiate(grenadePrefab, grenadeArmParent);
            currentGrenade.transform.position = grenadePosition.position;
            currentGrenade.GetComponent<Rigidbody>().isKinematic = true;
        }
        if (inputController.IsGrenadeThrow && isThrowingGrenade)
        {
            // Valid only after a throw has started; the release and the end of the throw come from
            // animation events.
            animator.SetTrigger(standThrowGrenadeHash);
        }

        // scope usage
        if (inputController.IsScopePressed && GetCurrentWeaponBehaviour().IsScopeAvailable && !isReloading && !isThrowingGrenade)
        {
            // The scope input toggles the scope on or off.
            if (!isScoping)
            {
                ScopeOn();
            }
            else
            {
                ScopeOff();
            }
        }

        // crouching
        if (inputController.IsCrouchPressed)
        {
            // Crouching toggles the collider between the crouch values and the cached standing
            // values; jumping stays blocked while crouched.
            isCrouching = !isCrouching;
            animator.SetBool(crouchHash, isCrouching);

            if (isCrouching)
            {
                characterController.center = characterCenterCrouching;
                characterController.height = characterHeightCrouching;
            }
            else
            {
                characterController.center = characterInitiaCenter;
                characterController.height = characterInitialHeight;
            }
        }

        // ladder climbing
        if (inputController.HitObjectTag.Equals("Ladder") && Vector3.Distance(transform.position, inputController.HitOjbect.transform.position) < 8)
        {
            // The ladder prompt is shown when the looked-at object is tagged Ladder and lies
            // within 8 units; climbing itself depends on trigger contact.
            ladderUI.SetActive(true);
        }
        else
        {
            ladderUI.SetActive(false);
        }

        // Correction of animation - to be able to walk:
        // forward
        // backward
        // forwardRight
        // forwardLeft
        // backwardRight
        // backwardLeft
        // right
        // left
        // Set only these combinations. I disable turn while walking through code below.

        // correction of speed
        if (speed >= 0.2f)
        {
            // Speed snaps to -1, 0 or 1 at a ±0.2 threshold: 0.5 gives 1, -0.3 gives -1, and 0.1
            // gives 0.
            speed = 1;
        }
        else if (speed <= -0.2f)
        {
            speed = -1;
        }
        else
        {
            speed = 0;
        }

        // correction of turn
        // while speed is 0 we should have one axis ON and second OFF
        if(speed == 0)
        {
            // When standing still, turn uses the same ±0.2 threshold, so 0.3 becomes a full strafe
            // of 1.
            if (turn >= 0.2f)
            {
                turn = 1f;
            }
            else if (turn <= -0.2f)
            {
                turn = -1;
            }
            else
            {
                turn = 0;
            }
        }

        // while speed is not 0 than turn should not disturb walking straignt
        else if(speed == -1 || speed == 1)
        {
            // When moving, turn must reach ±0.5 to count: with speed 1, a turn of 0.4 gives 0
            // (straight ahead) and 0.6 gives 1 (diagonal).
            if(turn <= -0.5f)
            {
                turn = -1;
            }
            else if(turn >= 0.5f)
            {
                turn = 1;
            }
            else
            {
                turn = 0;
            }
        }
        else if(Mathf.Abs(speed) == Mathf.Abs(turn))
        {
            turn /= 2;
        }
        else if (turn >= -0.13f && turn <= 0.13f)
        {
            turn = 0;
        }
        animator.SetFloat(turnHash, turn);
        animator.SetFloat(speedHash, speed);
    }
    #endregion

    #region NEARBY_VEHICLES
    // function that checks if there is any vehicle in specified distance
    private bool CheckNearbyVehicles()
    {
        // Uses InputController's current look target; it is true only for a Car-tagged object
        // within minCarDistance (3) whose VehicleBehaviour has not exploded.
        if (inputController.HitObjectTag.Equals("Car") && Vector3.Distance(transform.position, inputController.HitOjbect.transform.position) < minCarDistance && !inputController.HitOjbect.GetComponent<VehicleBehaviour>().WasExplode)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region PLAYER_IN_CAR
    // function that gets player into car
    private void GetInCar()
    {
        inputController.PlayerGetInCar();
        // The vehicle is taken from the object the player is looking at, the same one
        // CheckNearbyVehicles just accepted.
        currentVechicleBehaviour = inputController.HitOjbect.GetComponent<VehicleBehaviour>();
        isDrivingCar = true;
        isAiming = false;
        peacefulAim.enabled = false;
        enemyAim.enabled = false;
        animator.SetBool(carHash, true);
        // Collision detection is turned off while seated, so the player's collider does not
        // interact with the car.
        characterController.detectCollisions = false;
        // Camera car mode starts through IsDrivingCar and follows this transform.
        cameraBehaviour.CarTransform = inputController.HitOjbect.transform;
        currentVechicleBehaviour.PlayerGetIn();

        stepSoundLeftLeg.Stop();
    }

    // function that updates player position while in car
    private void UpdatePlayerPositionInCar()
    {
        // The player is snapped to the seat every frame, because no CharacterController movement
        // runs while driving.
        transform.position = currentVechicleBehaviour.playerSit.position;
        transform.rotation = currentVechicleBehaviour.playerSit.rotation;
    }

    // function that gets player out car
    private void GetOutCar()
    {
        inputController.PlayerGetOutCar();
        currentVechicleBehaviour.PlayerGetOut();
        isDrivingCar = false;
        animator.SetBool(carHash, false);
        // The player is placed at the car's stand point, raised by the standing collider height.
        transform.position = new Vector3(currentVechicleBehaviour.playerStand.position.x,
            currentVechicleBehaviour.playerStand.position.y + characterInitialHeight,
            currentVechicleBehaviour.playerStand.position.z);
        // Only the yaw is kept, so the player stands upright.
        transform.rotation = Quaternion.Euler(0, currentVechicleBehaviour.playerStand.eulerAngles.y, 0);

        stepSoundLeftLeg.Play();
        // Collision detection returns after 1.5 fixed timesteps, for example 0.03 s with a 0.02 s
        // step.
        Invoke("ActivateDetectionCollisions", Time.fixedDeltaTime* 1.5f);
    }

    private void ActivateDetectionCollisions()
    {
        characterController.detectCollisions = true;
    }
    #endregion

    #region IK_SUPPORT
    // function that support Inverse Kinematic position based on rigging animation - taking control of the chest bonze to hold a weapon with both hands
    private void UpdateAimingIkSupport()
    {
        // Aiming is on by default each frame and off during a weapon reload or a grenade throw;
        // PlayerHandsBahaviour reads it through IsAiming.
        isAiming = true;

        if (GetCurrentWeaponBehaviour().IsReloading || isThrowingGrenade)
        {
            isAiming = false;
        }

        animator.SetBool(aimingHash, isAiming);
    }
    #endregion

    #region PLAYER_NOISE
    // player noise function
    private void UpdatePlayerNoise()
    {
        // Noise is 50 when the weapon reports it cannot shoot, 5 when moving crouched, 15 when
        // moving upright or jumping, and 0 otherwise; movement is read from the animator values
        // set earlier this frame.
        if (!weaponBehaviour.CanShoot)
        {
            noise = 50;
        }
        else if (animator.GetFloat(speedHash) != 0 || animator.GetFloat(turnHash) != 0)
        {
            if (isCrouching)
            {
                noise = 5;
            }
            else
            {
                noise = 15;
            }
        }
        else if (isJump)
        {
            noise = 15;
        }
        else
        {
            noise = 0;
        }
    }
    public float Noise
    {
        get { return noise; }
    }
    #endregion

    #region HUMAN_MOVEMENT
    // function that updates player gravity
    private void UpdatePlayerGravity()
    {
        // A small downward speed on the ground keeps the controller pressed against it, so
        // isGrounded stays true.
        if (characterController.isGrounded)
        {
            vSpeed = -1;
        }
        if (isJump)
        {
            jumpSound.Stop();
            jumpSound.Play();
            // The jump impulse is 10 units per second upward, and the request is consumed here.
            vSpeed = 10;
            isJump = false;
        }
        else if (isClimbing)
        {
            // Inside a ladder trigger the player rises at a constant 10 units per second.
            vSpeed = 10;
        }
        else
        {
            // Otherwise gravity accumulates: 0.5 s after leaving the ground, vSpeed is -1 - 35 ×
            // 0.5 = -18.5.
            vSpeed -= gravity * Time.deltaTime;
        }

        // when player isJumping:
        //       - remove animation disturbances with axis
        if (animator.GetBool(jumpingHash))
        {
            // During the jump animation, input gives horizontal air movement at 4 units per second
            // in local space; outside it, this movement adds no horizontal motion.
            moveDirection.z = inputController.VerticalMovementVar * 4;
            moveDirection.x = inputController.HorizontalMovementVar * 4;
        }
        else
        {
            moveDirection.x = 0;
            moveDirection.z = 0;
        }

        // Removes the controller's last downward velocity: with vSpeed -1 and velocity.y -5, y =
        // -1 + 5 = 4.
        moveDirection.y = vSpeed - Mathf.Min(0, characterController.velocity.y);
        // Converts the local direction to world space and scales it by frame time.
        characterController.Move(transform.TransformDirection(moveDirection) * Time.deltaTime);    
    }
    #endregion

    #region UI_UPDATES
    // function that displays UI with bullets amount
    private void UpdateBulletsCount()
    {
        // Reserve plus magazine; only when both are empty do the ammo prompt and refill screen
        // appear, and the activeSelf checks toggle them once rather than every frame.
        int bulletsAmount = weaponBehaviour.bulletsAmount + weaponBehaviour.bulletsInMag;
        // The text shows the reserve first and then the magazine, so 30 reserve with 7 loaded
        // reads "30/7".
        bulletsCountText.text = string.Format("{0}/{1}", weaponBehaviour.bulletsAmount, weaponBehaviour.bulletsInMag);

        if (bulletsAmount <= 0)
        {
            if (!clickAmmoText.activeSelf)
            {
                clickAmmoText.SetActive(true);
                UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
            }
        }
        else
        {
            if (clickAmmoText.activeSelf)
            {
                clickAmmoText.SetActive(false);
                UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, false);
            }
        }
    }

    // update player aim
    private void UpdateAim()
    {
        // Both crosshairs are hidden during a grenade throw, the enemy crosshair shows when the
        // looked-at tag contains "Enemy", and the peaceful one shows otherwise.
        if (isThrowingGrenade)
        {
            enemyAim.enabled = false;
            peacefulAim.enabled = false;
        }
        else if (inputController.HitObjectTag.Contains("Enemy"))
        {
            enemyAim.enabled = true;
            peacefulAim.enabled = false;
        }
        else
        {
            enemyAim.enabled = false;
            peacefulAim.enabled = true;
        }
    }
    #endregion

    #region COLIDERS
    private void OnTriggerEnter(Collider other)
    {
        if (isAlive)
        {
            // Ladder contact stays set until OnTriggerExit with a Ladder clears it.
            isClimbing = isClimbing || other.tag.Equals("Ladder");

            // bullet collider
            if (other.tag.Contains("EnemyBullet"))
            {
                var bullet = other.gameObject.GetComponent<BulletBehaviour>();
                // Quaternion.Angle gives 0 to 180 degrees between the direction to the bullet's
                // start and the player's facing; the sign is flipped when the shooter is on the
                // player's right.
                Vector3 me = bullet.startingPosition - transform.position;
                Quaternion rotation = Quaternion.LookRotation(me);
                float dir = Quaternion.Angle(rotation, transform.localRotation);
                if (Vector3.Dot(transform.right, me) > 0)
                {
                    dir = -dir;
                }
                bulletHitDirectionImage.localRotation = Quaternion.Euler(0.0f, 0.0f, dir);

                Vector3 helper = Vector3.zero;
                // Each quadrant picks a diagonal offset: dir -45 gives (1, 1) × 10 = (10, 10);
                // exactly 0, ±90 or ±180 leaves the marker centred.
                if (dir < 0 && dir > -90)
                {
                    helper = new Vector3(1, 1, 0);
                }
                else if (dir < -90 && dir > -180)
                {
                    helper = new Vector3(1, -1, 0);
                }
                if (dir > 0 && dir < 90)
                {
                    helper = new Vector3(-1, 1, 0);
                }
                if (dir > 90 && dir < 180)
                {
                    helper = new Vector3(-1, -1, 0);
                }

                bulletHitDirectionImage.localPosition = helper * directionMultiplier;
                bulletHitDirectionImage.gameObject.SetActive(true);
                painSound.Play();

                // Damage is scaled by (1 - armor).
                health -= (bullet.damage - armor * bullet.damage);
                healthBar.value = health;
                // At zero health only the RegainHealth screen opens; this method does not kill the
                // player.
                if (health <= 0)
                {
                    UIManager.Instance.ToggleScreen(ScreenType.RegainHealth, true);
                }
            }

            // victory collider
            if (other.CompareTag("Flag"))
            {
                // Reaching the flag plays the victory animation, switches to the victory camera
                // and unlocks the next level after 4 s.
                animator.SetTrigger("Victory");
                m_VictoryCamera.parent = null;
                m_VictoryCamera.gameObject.SetActive(true);
                cameraBehaviour.gameObject.SetActive(false);
                StartCoroutine(WaitAndShowLevelCompleteScreen(4f));
                SoundManager.Instance.PlayVictoryAudio();
            }

        }  
    }

    // function that checks for player when exiting colider
    private void OnTriggerExit(Collider other)
    {
        // Only leaving a Ladder trigger clears climbing.
        isClimbing = isClimbing && !other.tag.Equals("Ladder");
    }
    #endregion

    #region GETTERS
    // Returns Player current WeaponBehaviour:
    public WeaponBehavior GetCurrentWeaponBehaviour()
    {
        return weaponBehaviour;
    }
    public WeaponBehavior WeaponBehavior
    {
        get { return weaponBehaviour; }
    }
    #endregion

    #region NOTIFIERS
    /// <summary>
    /// Hides the disappearing UI, the scope overlay and the ladder prompt; GameResumed restores all
    /// but the ladder prompt, which SetAnimatorParameters sets again each frame.
    /// </summary>
    void IGameNotifier.GameStopped()
    {
        foreach (GameObject UIgameObject in disappearingUI)
        {
            UIgameObject.SetActive(false);
        }

        if (isScoping)
        {
            GetCurrentWeaponBehaviour().ScopeImage.SetActive(false);
        }

        ladderUI.SetActive(false);
    }

    void IGameNotifier.GameResumed()
    {
        foreach (GameObject UIgameObject in disappearingUI)
        {
            UIgameObject.SetActive(true);
        }

        if (isScoping)
        {
            GetCurrentWeaponBehaviour().ScopeImage.SetActive(true);
        }
    }

    void IGameNotifier.GameEnded()
    {
        Die();
    }
    #endregion

    #region DIE
    // function that deactivates and stop all the actions
    private void Die()
    {
        // isAlive false stops Update's gameplay and trigger handling; the death animation plays
        // only when not in a car.
        isAlive = false;
        GetComponent<CharacterController>().enabled = false;
        if (!isDrivingCar)
        {
            animator.SetTrigger(diedHash);
        }
        isAiming = false;
        // The same parameter as aimingHash, set by name.
        animator.SetBool("IsAiming", false);
        ladderUI.SetActive(false);
        foreach (GameObject UIgameObject in disappearingUI)
        {
            UIgameObject.SetActive(false);
        }
    }
    #endregion

    #region CASH_UI
    public void AddCash()
    {
        // Each call adds 5 and shows the cash UI for 1 s; a hide still pending from an earlier
        // call can end the display sooner.
        earnedCash += 5;
        playerUICash.SetActive(true);
        Invoke("SetAddCashInvisible", 1);
    }

    private void SetAddCashInvisible()
    {
        playerUICash.SetActive(false);
    }
    #endregion

    #region SCOPE
    // Attache observers to notify them for scope actions
    public void AddScopeNotifier(IScopeNotifier notifier)
    {
        // Observers are never removed, and a duplicate is notified twice.
        scopeNotifiers.Add(notifier);
    }

    /// <summary>
    /// Sets the flag and tells every registered observer that the scope is on.
    /// </summary>
    private void ScopeOn()
    {
        isScoping = true;
        foreach (IScopeNotifier notifier in scopeNotifiers)
        {
            notifier.ScopeActive();
        }
    }

    private void ScopeOff()
    {
        isScoping = false;
        foreach (IScopeNotifier notifier in scopeNotifiers)
        {
            notifier.ScopeDisactivate();
        }
    }
    #endregion

    #region LEVEL_COMPLETE
    private IEnumerator WaitAndShowLevelCompleteScreen(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Runs after the delay that lets the victory animation play.
        LevelManager.Instance.UnlockNextLevel();
    }
    #endregion

    #region AMMO_PURCHASE
    public void OnAmmoClick()
    {
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
    }
    #endregion
}
