/*
 * Counts a grenade down on a UI text and then explodes it. The explosion spawns a timed effect,
 * pushes nearby Rigidbodies, kills enemies, ends the game for the player and explodes cars.
 * Afterwards it plays a sound and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class GrenadeBehaviour : MonoBehaviour {

    public GameObject explosionEffect;
    public GameObject explosionSound;
    public Text text;

    public float delay = 5f;
    public float explosionRadius = 5f;
    public float explosionForce = 10f;

    void Update() {

        delay -= Time.deltaTime;

        // The cast truncates, so 4.7 seconds left shows 4 and the last second shows 0.
        text.text = string.Format("Explode in {0}", (int)delay);

        if (delay < 0f) {
            // Explode runs on the frame the delay first drops below zero. The Destroy at its end
            // takes effect after that frame, so Update does not explode twice.
            Explode();
        }

    }

    void Explode() {
        //Instantiate the effect
        GameObject effect = Instantiate(explosionEffect, transform.position, transform.rotation);
        // The effect prefab needs a ParticleSystem on its root, whose duration sets its lifetime.
        Destroy(effect, effect.GetComponent<ParticleSystem>().main.duration);

        //Find objects that nearby
        Collider [] cols = Physics.OverlapSphere(transform.position, explosionRadius);

        //Check for each objects what kind of object is it
        foreach (Collider nearbyObject in cols) {
            //Add force
            Rigidbody rb = nearbyObject.GetComponent<Rigidbody>();
            if (rb != null) {
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
            }

            //Potential damageables
            string tagName = nearbyObject.gameObject.tag;
            // Contains matches any tag holding the word, and the first matching branch wins;
            // AdvancedEnemyBehaviour is tried before EnemyBehaviour.
            if (tagName.Contains("Enemy")) {
                if (nearbyObject.gameObject.GetComponent<AdvancedEnemyBehaviour>()) {
                    nearbyObject.gameObject.GetComponent<AdvancedEnemyBehaviour>().EnemyDie();
                } else if (nearbyObject.gameObject.GetComponent<EnemyBehaviour>()) {
                    nearbyObject.gameObject.GetComponent<EnemyBehaviour>().EnemyDie();
                }
                
            } else if (tagName.Contains("Player")) {
                GameObject.FindWithTag("GameManager").GetComponent<GameManager>().EndGame();
            }
            else if (tagName.Contains("Car")) {
                // Any tag containing Car must have a VehicleBehaviour on that collider's object.
                nearbyObject.gameObject.GetComponent<VehicleBehaviour>().Explode();
            }

        }

        //Instantiate the sound
        GameObject sound = Instantiate(explosionSound, transform.position, transform.rotation);
        sound.GetComponent<AudioSource>().Play();
        Destroy(sound, 4.0f);

        Destroy(gameObject);
    }
}
