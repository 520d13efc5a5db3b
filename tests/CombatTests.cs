/*
 * Combat scenario tests drive the scene through SceneTest's Press and Run helpers, placing actors
 * by setting their transforms and advancing simulated time, then checking public state such as
 * health, EarnedCash, bulletsInMag and which screens are active. They cover a grenade blast that
 * also sets off a car, enemy bullets against armour, two kinds of enemy that see or hear the
 * player, close in, fire and die to two hits, and a car running an enemy over. Shoot and Heard are
 * shared steps that set up a kill shot and a hearing check.
 */
using UnityEngine;
using Xunit;

public class CombatTests : SceneTest
{
    [Fact]
    public void GrenadeCountsDownAndBlastKillsEnemyCarAndDriver()
    {
        Press("Grenade");
        Run(0.5f);
        GrenadeBehaviour g = Object.FindObjectOfType<GrenadeBehaviour>();
        // The label counts down in whole seconds, so three more seconds later it reads "Explode in
        // 1", and 1.5 s after that the grenade is gone.
        Assert.Equal("Explode in 4", g.text.text);
        Assert.Equal(scene.player.grenadeArmParent, g.transform.parent);
        Run(1.5f);
        Assert.Null(g.transform.parent);
        Assert.True(g.transform.position.z > 5);
        // The car is set 2 units ahead so that the Use press finds it and puts the player in the
        // driver's seat.
        scene.car.transform.position = new Vector3(0, 0, 2);
        Press("Use");
        Assert.True(scene.player.IsDrivingCar);
        Vector3 at = g.transform.position;
        // Parking the occupied car under the grenade lets a single blast test the car, its driver
        // and the enemy together.
        scene.car.transform.position = new Vector3(at.x, 0, at.z);
        // beyond the car's own blast (3), within the grenade's (5)
        scene.enemy.transform.position = new Vector3(at.x + 4, 0, at.z);
        Run(1.5f);
        Assert.Equal("Explode in 1", g.text.text);
        Run(1.5f);
        Assert.False(g);
        // The 5 cash is the enemy's kill; the player dies with the exploding car, so the game ends
        // on the fail screen.
        Assert.Equal(5, scene.player.EarnedCash);
        Assert.True(scene.car.WasExplode);
        Assert.True(GameManager.Instance.IsGameEnded);
        Assert.False(scene.player.IsAlive);
        Assert.True(UIManager.Instance.levelFailScreen.activeSelf);
    }

    [Fact]
    public void EnemyBulletsCostHealthLessArmourAndShowWhereFrom()
    {
        scene.enemy.transform.position = new Vector3(5, 0, -9);
        scene.enemy.transform.LookAt(Vector3.zero);
        Run(0.5f);
        PlayerBehaviour p = scene.player;
        // Exactly one bullet lands in the first 0.5 s, its damage cut by the armour fraction:
        // damage 20 at armor 0.25 would leave 85.
        float health = 100 - scene.enemyBullet.GetComponent<BulletBehaviour>().damage * (1 - p.armor);
        Assert.Equal(health, p.health);
        Assert.Equal(health, p.healthBar.value);
        RectTransform arrow = p.bulletHitDirectionImage;
        Assert.True(arrow.gameObject.activeSelf);
        // shot from behind on the right: turned right past 90, pushed to the bottom-right corner
        Assert.InRange(arrow.localRotation.eulerAngles.z, 181, 269);
        Assert.Equal(new Vector3(10, -10, 0), arrow.localPosition);
        Assert.False(scene.regainHealthScreen.activeSelf);
        p.health = 5; // straight to the last hit
        Run(1);
        Assert.True(scene.regainHealthScreen.activeSelf);
    }

    [Fact]
    public void EnemySeesWalksUpFiresAndDiesToTwoShotsAtHeadHeight()
    {
        EnemyBehaviour e = scene.enemy;
        Run(0.5f);
        Assert.Equal(20, e.transform.position.z);
        // While facing away the enemy stays at z 20; once it is turned toward the player at the
        // origin, it walks 1 to 5 units in a second.
        e.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(1);
        Assert.InRange(e.transform.position.z, 15, 19);
        Run(2.5f);
        Assert.True(scene.player.health < 100);
        // The first hit pays nothing; the second kills, pays 5, shows the cash label, destroys
        // enemyIcon and drops the helmet as a free body.
        Shoot(e);
        Assert.Equal(0, scene.player.EarnedCash);
        Shoot(e);
        Assert.Equal(5, scene.player.EarnedCash);
        Assert.True(scene.player.playerUICash.activeSelf);
        Assert.False(scene.enemyIcon);
        Transform helmet = e.items[0];
        Assert.Null(helmet.parent);
        Assert.False(helmet.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void CarRunsOverEnemy()
    {
        scene.car.transform.position = scene.enemy.transform.position;
        Run(0.1f);
        Assert.Equal(5, scene.player.EarnedCash);
    }

    [Fact]
    public void AdvancedEnemyHearsAimsFiresChasesAndDies()
    {
        AdvancedEnemyBehaviour a = scene.advancedEnemy;
        WeaponBehavior gun = a.weapon.GetComponent<WeaponBehavior>();
        Transform p = scene.player.transform;
        scene.enemy.transform.position = new Vector3(0, 0, -150);
        Run(0.5f);
        Assert.Equal(Vector3.forward, a.transform.forward);
        Press("Fire1"); // noise 50 > distance 29
        Run(1.9f);
        // A dot above 0.99 means the enemy faces within about 8 degrees of the origin, where the
        // shot came from.
        Assert.True(Vector3.Dot(a.transform.forward, -a.transform.position.normalized) > 0.99f);
        Assert.Equal(1000, gun.bulletsInMag);
        Run(0.3f);
        Assert.Equal(999, gun.bulletsInMag);
        p.position = new Vector3(0, 0, -20);
        float far = Vector3.Distance(a.transform.position, p.position);
        Run(2);
        Assert.True(Vector3.Distance(a.transform.position, p.position) < far - 3);
        Shoot(a);
        Assert.Equal(0, scene.player.EarnedCash);
        Shoot(a);
        Assert.Equal(5, scene.player.EarnedCash);
    }

    [Fact]
    public void AdvancedEnemyWalksAllTheWayToWhereItHeardThePlayer()
    {
        Transform a = scene.advancedEnemy.transform;
        scene.enemy.transform.position = new Vector3(0, 0, -150);
        a.position = new Vector3(-45, 0, 0);
        Run(0.5f);
        Press("Fire1"); // noise 50 > distance 45, beyond the shoot radius of 40
        Run(0.1f);
        scene.player.transform.position = new Vector3(-150, 0, 0); // behind it and silent
        Run(30);
        // It still ends 1.5 to 2.5 units from the origin, the spot it heard, although the player
        // has moved away.
        Assert.InRange(Vector3.Distance(a.position, Vector3.zero), 1.5f, 2.5f);
    }

    [Fact]
    public void EnemyNeedsBothShootLimitsAndHearsNoiseOverDistance()
    {
        EnemyBehaviour e = scene.enemy;
        WeaponBehavior gun = e.weapon.GetComponent<WeaponBehavior>();
        e.maxShootRadius = 10;
        e.transform.position = new Vector3(0, 0, 12);
        e.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(0.5f);
        // within minShootRadius (15) but beyond maxShootRadius (10): holds fire until it walks in
        Assert.Equal(1000, gun.bulletsInMag);
        Run(1.5f);
        Assert.True(gun.bulletsInMag < 1000);

        // Each kind of noise has its own reach: walking lies between 12 and 18, crouched walking
        // between 4 and 7, and held fire reaches past 40.
        Input.SetAxis("Vertical", 1);
        Assert.True(Heard(12));
        Assert.False(Heard(18));
        Press("Crouch");
        Assert.True(Heard(4));
        Assert.False(Heard(7));
        Input.SetAxis("Vertical", 0);
        Input.Hold("Fire1");
        Assert.True(Heard(40));
    }

    /// <summary>
    /// Puts the enemy 5 units along +z from the player and gives the shot 0.2 s to land; the tests
    /// call it twice for a kill.
    /// </summary>
    private void Shoot(Component enemy)
    {
        enemy.transform.position = scene.player.transform.position + new Vector3(0, 0, 5);
        Press("Fire1");
        Run(0.2f);
    }

    /// <summary>
    /// Places the enemy the given distance on the player's -x side, facing -x and away from the
    /// player, runs 0.1 s and reports whether it has turned toward +x, where the player is.
    /// </summary>
    private bool Heard(float distance)
    {
        Transform t = scene.enemy.transform;
        t.position = scene.player.transform.position + new Vector3(-distance, 0, 0);
        t.rotation = Quaternion.Euler(0, -90, 0);
        Run(0.1f);
        return t.forward.x > 0;
    }
}
