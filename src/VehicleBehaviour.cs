/*
 * Tracks a drivable vehicle's health (xp), which bullet triggers wear down until the vehicle
 * explodes. The explosion spawns effects, pushes nearby rigidbodies, kills nearby EnemyBehaviour
 * objects and ends the game if the player is within range. PlayerGetIn and PlayerGetOut switch the
 * engine sound, the vehicle UI and the WheelDrive brake, and isPlayerIn records which state
 * applies. Start registers the vehicle with the GameManager, which lets pause, resume and end
 * callbacks hide or restore sound and UI.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody))]
public class VehicleBehaviour : MonoBehaviour, IGameNotifier {

    [Header("Player positions")]
    public Transform playerSit;
    public Transform playerStand;

    [Header("Explosion Effect")]
    public GameObject explosionEffect;
	public GameObject explosionSound;
    public ParticleSystem flameEffect;

    [Header("UI")]
    public Slider sliderXP;
    public Text textXp;
    public GameObject[] allUIGameObjects;

    private GameManager gameManager;

    private AudioSource idleSound;

    private Rigidbody rb;
    private WheelDrive wheelDrive;

    /// <summary>
    /// Explode latches this flag and nothing resets it, so damage and the explosion happen only
    /// once.
    /// </summary>
    private bool wasExplode = false;
    private bool isPlayerIn = false;

    /// <summary>
    /// Health on a 0–100 scale, shown by sliderXP and textXp; Start sets the slider to 100 to
    /// match.
    /// </summary>
    private float xp = 100;
	private float explosionRadius = 3f;
	private float explosionForce = 10f;

    void Start() {
        if (!GameObject.FindWithTag("GameManager")) {
            Debug.LogError("VehicleBehaviour: no GameManager found in the game.");
        }
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        gameManager.AddGameNotifier(this);

        wheelDrive = GetComponent<WheelDrive>();
        if (!wheelDrive) {
            Debug.LogError("VehicleBehaviour: no WheelDrive script attached to gameObject");
        }

        idleSound = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody>();

        
        // The vehicle UI stays hidden until PlayerGetIn shows it.
        foreach(GameObject uiGameObj in allUIGameObjects) {
            uiGameObj.SetActive(false);
        }

        sliderXP.value = 100;
        textXp.text = string.Format("Vehicle XP: {0}", xp);
    }

    void Update() {
        if(isPlayerIn) {
            // Pitch rises 0.05 per unit of speed and is capped at 2, so speed 10 gives 1.5 and any
            // speed from 20 up gives 2.
            idleSound.pitch = Mathf.Min(2f, 1f + rb.velocity.magnitude * 0.05f);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(!wasExplode) {
            if(other.tag.Equals("EnemyBullet") || other.tag.Equals("PlayerBullet")) {
                // Damage is scaled down by 10, so a bullet with damage 250 removes 25 xp. Only
                // these two tags lower xp, but any trigger refreshes the display below.
                xp = xp - other.gameObject.GetComponent<BulletBehaviour>().damage / 10f;
            }
            sliderXP.value = xp;
            textXp.text = string.Format("Vehicle XP: {0}", (int)xp);
            // xp can drop below zero here; Explode then sets it to exactly 0.
            if(xp <= 0) {
                Explode();
            }
        }
    }
    
    public bool WasExplode {
        get { return wasExplode;  }
    }

    public void PlayerGetIn() {
        isPlayerIn = true;
        idleSound.Play();
        foreach(GameObject uiGameObj in allUIGameObjects) {
            uiGameObj.SetActive(true);
        }
        wheelDrive.DeactivateBrake();
    }

    public void PlayerGetOut() {
        isPlayerIn = false;
        idleSound.Stop();
        foreach(GameObject uiGameObj in allUIGameObjects) {
            uiGameObj.SetActive(false);
        }
        wheelDrive.Brake();
    }

    public void Explode() {
        if(!wasExplode) {
            wasExplode = true;
            xp = 0;

            textXp.text = string.Format("Vehicle XP: {0}", xp);
            sliderXP.value = xp;

            GameObject effect = Instantiate(explosionEffect, transform.position, transform.rotation);
            // The effect object lives exactly as long as its particle system's main duration.
            Destroy(effect, effect.GetComponent<ParticleSystem>().main.duration);

            flameEffect.Play();

            GameObject expl = Instantiate(explosionSound, transform.position, transform.rotation);
            expl.GetComponent<AudioSource>().Play();
            Destroy(expl, 4f);

            // Every collider in explosionRadius is handled on its own: rigidbodies are pushed,
            // EnemyBehaviour objects die, and a Player tag ends the game through GameManager.
            Collider[] allObjInRadious = Physics.OverlapSphere(transform.position, explosionRadius);

            foreach(Collider nearObject in allObjInRadious) {
                Rigidbody rb = nearObject.GetComponent<Rigidbody>();
                if(rb != null) {
                    rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
                }

                if(nearObject.gameObject.GetComponent<EnemyBehaviour>()) {
                    nearObject.gameObject.GetComponent<EnemyBehaviour>().EnemyDie();
                }

                if(nearObject.gameObject.tag.Equals("Player")) {
                    gameManager.EndGame();
                }
            }
            wheelDrive.Brake();
        }
    }

    public void GameResumed() {
        // Sound and UI come back only if the player was seated, whereas GameStopped and GameEnded
        // clear both in every case.
        if(isPlayerIn) {
            idleSound.Play();
            foreach(GameObject uiGameObj in allUIGameObjects) {
                uiGameObj.SetActive(true);
            }
        }
    }

    public void GameStopped() {
        idleSound.Stop();
        foreach(GameObject uiGameObj in allUIGameObjects) {
            uiGameObj.SetActive(false);
        }
    }

    public void GameEnded() {
        idleSound.Stop();
        foreach(GameObject uiGameObj in allUIGameObjects) {
            uiGameObj.SetActive(false);
        }
    }
}
