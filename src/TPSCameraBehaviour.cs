/*
 * Positions the main camera in every LateUpdate except when the game is stopped or has ended: it
 * orbits behind target while the player is on foot and follows the car while driving. Start finds
 * the player, registers as its scope observer, stores the normal field of view, caps the frame
 * rate at 60 and mutes audio when sound is off. Mouse input, Recoil and car following all change
 * the same yaw and pitch, so the angles carry over between modes. The scope callbacks swap the
 * field of view, and on foot a scoped camera sits at the weapon's scope point.
 */
using UnityEngine;

// script that supports the camera behaviour
public class TPSCameraBehaviour : MonoBehaviour, IScopeNotifier
{
    [Header("Player Camera Settings")]
    public Transform target;
    public GameObject player;
    public float distanceToPlayer = 2;
    /// <summary>
    /// Pitch limits in degrees for the on-foot camera.
    /// </summary>
    public Vector2 playerPitchMinMax = new Vector2(-50, 30);

    [Header("Car Camera Settings")]
    public float distanceToTheCar = 8; // distance between camera and car
    public float minTouchTime = 3; // time camera stays stationary after taking input from mouse
    public Vector2 carPitchMinMax = new Vector2(-5, 45); // camera possible movement limitations
    public float normalCarPitch = 30;

    // helper variables to rotate camera
    private float yaw = 0.0f;
    private float pitch = 0.0f;

    // rotations
    private Vector3 currentRotation;
    private Vector3 rotationSmoothVelocity;

    // helper variables to move camera
    private Vector3 velocity = Vector3.zero;
    private float rotatationSmoothTime = 0.12f;
    /// <summary>
    /// Starts above minTouchTime, so the car camera begins aligned with the car.
    /// </summary>
    private float lastTouchDuration = 10;

    private float rotationDamping = 20.0f;

    // car variables
    private Transform carTransform;
    /// <summary>
    /// Car yaw from the previous frame, used to add the car's turning to the camera yaw.
    /// </summary>
    private float lastCarRotation;
    public Transform CarTransform
    {
        set { carTransform = value; }
    }

    private InputController inputController;
    private PlayerBehaviour playerBehaviour;
    private GameManager gameManager;

    // scope actions
    private bool isScopeActivated = false;
    private float cameraNormalFieldOfView;

    #region MAIN_METHODS
    void Start()
    {
        Application.targetFrameRate = 60;

        if (!GameObject.FindWithTag("Player"))
        {
            Debug.LogError("TPSCameraBehaviour: no playerBehaviour found in the game.");
        }
        playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
        playerBehaviour.AddScopeNotifier(this);

        if (!GameObject.FindWithTag("InputController"))
        {
            Debug.LogError("TPSCameraBehaviour: no inputController found in the game.");
        }
        inputController = GameObject.FindWithTag("InputController").GetComponent<InputController>();

        if (!GameObject.FindWithTag("GameManager"))
        {
            Debug.LogError("TPSCameraBehaviour: no GameManager found in the game.");
        }
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        cameraNormalFieldOfView = Camera.main.fieldOfView;

        // mute sound when it is turned off
        if (!SaveLoad.IsSoundOn)
        {
            AudioListener.volume = 0;
        }
    }

    void LateUpdate()
    {
        // move camera
        if (!gameManager.IsGameStopped && !gameManager.IsGameEnded)
        {
            if (playerBehaviour.IsDrivingCar)
            {
                UpdateCarCamera();
            }
            else
            {
                UpdatePlayerCamera();
            }
        }
    }
    #endregion

    #region RECTOIL
    public void Recoil(Vector2 recoilPitch, Vector2 recoilYaw)
    {
        // Adds a random kick within each range; pitch is clamped on the next camera update.
        pitch += Random.Range(recoilPitch.x, recoilPitch.y);
        yaw += Random.Range(recoilYaw.x, recoilYaw.y);
    }
    #endregion

    #region CAMERA_IN_CAR
    private void UpdateCarCamera()
    {
        // set variables depending on mouse input
        if (inputController.HorizontalRotationVar != 0 || inputController.VerticalRotationVar != 0)
        {
            yaw += inputController.HorizontalRotationVar;
            pitch -= inputController.VerticalRotationVar;
            pitch = Mathf.Clamp(pitch, carPitchMinMax.x, carPitchMinMax.y);
            // Any input restarts the idle timer.
            lastTouchDuration = 0;
        }

        // if long time did not correct car camera position straight after car
        // map camera position on car
        if (lastTouchDuration > minTouchTime)
        {
            // After minTouchTime (3 s) with no input, the view snaps each frame to the car's
            // heading at normalCarPitch.
            yaw = carTransform.eulerAngles.y;
            pitch = normalCarPitch;
            lastCarRotation = carTransform.eulerAngles.y;
        }
        else
        {
            // Otherwise the camera turns with the car: a car yaw change from 90 to 95 adds 5 to
            // the camera yaw.
            yaw += carTransform.eulerAngles.y - lastCarRotation;
            lastCarRotation = carTransform.eulerAngles.y;
            lastTouchDuration += Time.deltaTime;
        }

        // The blend factor is deltaTime × 20, about 0.33 per frame at 60 fps.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(pitch, yaw)), Time.deltaTime * rotationDamping);
        // The camera is placed distanceToTheCar behind the car along the camera's new forward
        // direction.
        transform.position = carTransform.position - transform.forward * distanceToTheCar;
    }
    #endregion

    #region CAMERA_FOR_HUMAN
    // Updates player camera values based on the rotation of the mouse
    private void UpdatePlayerCamera()
    {
        yaw += inputController.HorizontalRotationVar;
        pitch -= inputController.VerticalRotationVar;

        pitch = Mathf.Clamp(pitch, playerPitchMinMax.x, playerPitchMinMax.y);

        // The rotation eases toward the input angles over about 0.12 s.
        currentRotation = Vector3.SmoothDamp(currentRotation, new Vector3(pitch, yaw), ref rotationSmoothVelocity, rotatationSmoothTime);
        transform.eulerAngles = currentRotation;


        // The player's body follows the camera yaw only while alive.
        if (playerBehaviour.IsAlive)
        {
            // transform only player's y rotation
            player.transform.eulerAngles = new Vector3(player.transform.eulerAngles.x,
                currentRotation.y,
                player.transform.eulerAngles.z);
        }

        // scope actions
        if (isScopeActivated)
        {
            // When scoped, the camera sits at the scope point and both crosshairs are hidden,
            // overriding UpdateAim.
            transform.position = playerBehaviour.GetCurrentWeaponBehaviour().ScopePosition.position;
                playerBehaviour.enemyAim.enabled = false;
                playerBehaviour.peacefulAim.enabled = false;
        }
        else
        {
            // helper points
            transform.position = (target.position - transform.forward * distanceToPlayer);
            transform.position = Vector3.SmoothDamp(transform.position, target.position - transform.forward * distanceToPlayer, ref velocity, 0.3f);

            // raycast solve the problem of too much distance between the camera and player
            // when camera touches something: camera follows target.position with shorter distance than before.
            RaycastHit hit;
            // If geometry lies between target and camera, the camera moves to 0.25 in front of the
            // hit: a hit 1.5 away puts it 1.25 behind target.
            if (Physics.Linecast(target.transform.position, transform.position, out hit))
            {
                Vector3 position = target.position - transform.rotation * Vector3.forward * (Vector3.Distance(target.transform.position, hit.point) - .25f);
                transform.position = new Vector3(position.x, position.y, position.z);
            }
        }
    }
    #endregion

    #region SCOPE
    public void ScopeActive()
    {
        isScopeActivated = true;
        // Uses the current weapon's scope field of view.
        Camera.main.fieldOfView = playerBehaviour.GetCurrentWeaponBehaviour().ScopeCameraFieldOfView;
    }

    public void ScopeDisactivate()
    {
        isScopeActivated = false;
        // Restores the field of view stored in Start.
        Camera.main.fieldOfView = cameraNormalFieldOfView;
    }
    #endregion
}
