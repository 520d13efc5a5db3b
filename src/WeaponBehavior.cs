/*
 * Fires bullets from a magazine with a cooldown and refills the magazine from a reserve through a
 * two-step reload. Fire spends one round, spawns bulletPrefab at bulletPosition aimed at a target
 * point, and schedules CanShootNow after shootFrequency. Reload blocks shooting until
 * ReloadFinished moves rounds in, with canShoot and canReload acting as the shared gates. When a
 * scope is available, the weapon registers with the player's PlayerBehaviour and toggles
 * ScopeImage.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WeaponBehavior : MonoBehaviour, IScopeNotifier {

    // Bullet adjustments
    [Header("Bullet settings")]
    public GameObject bulletPrefab;
    public Transform bulletPosition;
    public float bulletLifeTime;

    [Header("Gun settings")]
    public int bulletsInMag;
    public int bulletsAmount;
    public float shootFrequency;

    public Vector2 recoilPitch = new Vector2(-3.0f, -1.0f);
	public Vector2 recoilYaw = new Vector2(-2.0f, 2.0f);
	[HideInInspector]
	public float ScopeCameraFieldOfView = 10;

    [Header("Available bullets in mag")]
    public int availableBulletsCount;

    [Header("Sounds")]
    public AudioSource fireSound;
    public AudioSource idleSound;

    [Header("Fire particle")]
    public ParticleSystem fireParticleSystem;

    // Scope
    [HideInInspector]
    public bool IsScopeAvailable;
    [HideInInspector]
    public Transform ScopePosition;
    [HideInInspector]
    public GameObject ScopeImage;
	[HideInInspector]
    public bool useCustomAimingPosition;
	[HideInInspector]
	public Transform scopeFirePosition;

    private InputController inputController;

    private bool canShoot = true;
    private bool canReload = true;
    private bool isReloading;
    /// <summary>
    /// Rotation given to bulletPosition when Fire receives Vector3.zero, meaning there is no target
    /// point.
    /// </summary>
    private Vector3 emptyFireVector = new Vector3(-90, 0, 0);
    private int addBulletsCount;

    public bool CanShoot {
        get { return canShoot;  }
    }

    public bool CanReload {
        get { return canReload;  }
    }

    public bool IsReloading {
        get { return isReloading;  }
    }

    private void Start() {
        // An empty magazine at start leaves the weapon unable to fire until a reload completes.
        if(bulletsInMag > 0) {
            canShoot = true;
        } else {
            canShoot = false;
        }

        canReload = true;

        if(!GameObject.FindWithTag("InputController")) {
            Debug.LogError("WeaponBehaviour: no InputController found in the game.");
        }
        inputController = GameObject.FindWithTag("InputController").GetComponent<InputController>();

        if(IsScopeAvailable) {
            ScopeImage.SetActive(false);
            GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>().AddScopeNotifier(this);
        }
    }

    public void Fire(Vector3 positionWhereToFire) {
        if(canShoot) {
            canShoot = false;
            // The cooldown starts before the ammo check, so an empty click also waits
            // shootFrequency.
            Invoke("CanShootNow", shootFrequency);
            if(bulletsInMag > 0) {
                bulletsInMag--;
                fireSound.Stop();
                fireSound.Play();
                fireParticleSystem.Stop();
                fireParticleSystem.Play();
                if(positionWhereToFire != Vector3.zero) {
                    bulletPosition.LookAt(positionWhereToFire);
                } else {
                    bulletPosition.eulerAngles = emptyFireVector;
                }
                GameObject bullet = Instantiate(bulletPrefab);
                bullet.transform.position = bulletPosition.transform.position;
                bullet.transform.eulerAngles = bulletPosition.transform.eulerAngles;
                Destroy(bullet, bulletLifeTime);
            } else {
                idleSound.Play();
            }
        }
    }

    private void CanShootNow() {
        // A pending cooldown does not reopen firing during a reload, because Reload clears
        // canReload.
        if(canReload) {
            canShoot = true;
        }
    }

    public Vector3 GetCollisionPoint() {
        return inputController.PositionWhereToFire;
    }

    public void Reload() {
        // Reload only locks the weapon; rounds move in ReloadFinished, which must be called
        // afterwards to unlock it.
        canReload = false;
        canShoot = false;
        isReloading = true;
    }

    public void ReloadFinished() {
        // Moves the smaller of free space and reserve: with capacity 30, 12 loaded and 10 in
        // reserve, min(18, 10) = 10, leaving 22 loaded and 0 in reserve.
        addBulletsCount = Mathf.Min((availableBulletsCount - bulletsInMag), bulletsAmount);
        bulletsInMag += addBulletsCount;
        bulletsAmount -= addBulletsCount;
        canReload = true;
        canShoot = true;
        isReloading = false;
    }

    public void ScopeActive() {
        if(IsScopeAvailable) {
            ScopeImage.SetActive(true);
        }
    }

    public void ScopeDisactivate() {
        if(IsScopeAvailable) {
            ScopeImage.SetActive(false);
        }
    }
}
