using UnityEngine;

public class HelicopterBehaviour : MonoBehaviour, IGameNotifier {

    [Header("Helicopter Settings")]
    public GameObject rotor;

    Vector3 startPoint;

    public float heliDistance = 10f;

    float rotorSpeed = 440f;
    public float heliSpeed = 20f;

    float rotationY;
    bool canGoForward = true;

    GameManager gameManager;

    [Header("Sounds")]
    public AudioSource heliSound;

    void Start() {
        startPoint = transform.position;
        rotationY = transform.eulerAngles.y;

        if (!GameObject.FindWithTag("GameManager")) {
            Debug.LogError("HelicopterBehaviour: no GameManager found in the game.");
        }

        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        gameManager.AddGameNotifier(this);
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step.
    /// </summary>
    void FixedUpdate() {
        
        RotateRotor();
        FlyByStraightDirection();
    }

    void FlyByStraightDirection() {

        //Detect when to change direction go => turn => go
        if (canGoForward) {
            // Goes straight until it is farther than heliDistance from the leg's start, then
            // records the yaw and begins turning.
            if (Vector3.Distance(startPoint, transform.position) > heliDistance) {
                rotationY = transform.eulerAngles.y;
                canGoForward = false;
            }

            GoForward();

        } else {

            // The turn ends once the yaw has turned over 180° past the recorded yaw, counted across
            // the wrap at 360°. The next leg is then measured from here.
            if ((transform.eulerAngles.y - rotationY + 360f) % 360f > 180f) {
                startPoint = transform.position;
                canGoForward = true;
            }

            TurnAround();
            
        }

    }

    void RotateRotor() {
        rotor.transform.RotateAround(rotor.transform.position, transform.up, rotorSpeed * Time.deltaTime);
    }

    //Go own own direction
    void GoForward() {
        transform.Translate(Vector3.forward * heliSpeed * Time.deltaTime);
    }

    //Turn around an axis
    void TurnAround() {
        // heliSpeed doubles as degrees per second, so 20 turns 180° in 9 s.
        transform.Rotate(new Vector3(0f, heliSpeed * Time.deltaTime, 0f));
    }

    //Listeners for Game Manager
    void IGameNotifier.GameStopped() {
        heliSound.Stop();
    }

    void IGameNotifier.GameResumed() {
        // Play starts the clip again from its beginning.
        heliSound.Play();
    }

    void IGameNotifier.GameEnded() {
        
    }
}
