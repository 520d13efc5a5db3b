/*
 * Exercises the player through held axes and one-frame presses: walking, strafing, jumping and
 * crouching with their noise levels, the ladder, firing and reloading as read from the
 * reserve/magazine counter, the sniper scope, mouse camera control and chest aiming. Rifle writes
 * a preference file with a given magazine and reserve, and it must be called before the first Run.
 * In the counter text, "90/1" means 90 in reserve and 1 loaded.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    const string Prefs = "PlayerPreferences.dat";

    string Text => scene.player.bulletsCountText.text;

    /// <summary>
    /// The JSON is built by concatenation from the two counts and holds a single Rifle entry.
    /// </summary>
    void Rifle(int mag, int reserve)
    {
        Save(Prefs, "{\"boughtWeapons\":[{\"weaponTag\":\"Rifle\",\"bulletsInMagazine\":" + mag + ",\"bulletsCount\":" + reserve + "}]}");
    }

    [Fact]
    public void WalkStrafeJumpAndCrouchMoveTheBodyAndSetTheNoise()
    {
        PlayerBehaviour p = scene.player;
        Animator a = p.GetComponent<Animator>();
        CharacterController c = p.GetComponent<CharacterController>();
        // 0.6 is rounded up to a full walk
        Input.SetAxis("Vertical", 0.6f);
        Run(0.5f);
        Assert.Equal(1, a.GetFloat(Animator.StringToHash("PlayerSpeed")));
        Assert.Equal(15, p.Noise);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", -1);
        // The final position (-1, 0, 1.5) combines the half second walking forward with the half
        // second strafing left.
        Run(0.5f);
        Assert.Equal(-1, a.GetFloat(Animator.StringToHash("PlayerTurn")));
        Assert.True(Vector3.Distance(new Vector3(-1, 0, 1.5f), p.transform.position) < 0.01f);

        Input.SetAxis("Horizontal", 0);
        Run(0.1f);
        Assert.Equal(0, p.Noise);
        // Standing still gives noise 0; a jump raises it to 15 in the frame of the press, lifts
        // the body above 1 within 0.3 s and has landed 1 s later.
        Press("Jump");
        Assert.Equal(15, p.Noise);
        Run(0.3f);
        Assert.True(p.transform.position.y > 1);
        Assert.True(a.GetBool(Animator.StringToHash("IsJumping")));
        Run(1);
        Assert.False(a.GetBool(Animator.StringToHash("IsJumping")));

        Press("Crouch");
        // A crouch sets height 1.2 with its center at 0.6, half the height, so the capsule's base
        // stays on the ground; standing up restores 2 and 1.
        Assert.Equal(1.2f, c.height);
        Assert.Equal(new Vector3(0, 0.6f, 0), c.center);
        // no jump while crouched; crouch-walking is quieter
        Press("Jump");
        Input.SetAxis("Vertical", 1);
        Run(0.2f);
        // The height is compared to 3 decimal places to show that the crouched Jump press lifted
        // nothing; crouch-walking gives noise 5.
        Assert.Equal(0, p.transform.position.y, 3);
        Assert.Equal(5, p.Noise);
        Press("Crouch");
        Assert.Equal(2, c.height);
        Assert.Equal(new Vector3(0, 1, 0), c.center);
    }

    [Fact]
    public void CrosshairMarksEnemiesAndTheLadderIsHintedAndClimbed()
    {
        PlayerBehaviour p = scene.player;
        Run(0.1f);
        // the crosshair starts on the enemy ahead
        Assert.True(p.enemyAim.enabled);
        Assert.False(p.peacefulAim.enabled);

        // At (-6, 0, 2) the crosshair switches to peaceful and the ladder hint appears; 1.2 s of
        // forward input climbs above 1.
        p.transform.position = new Vector3(-6, 0, 2);
        Run(0.1f);
        Assert.False(p.enemyAim.enabled);
        Assert.True(p.peacefulAim.enabled);
        Assert.True(p.ladderUI.activeSelf);
        Input.SetAxis("Vertical", 1);
        Run(1.2f);
        Assert.True(p.transform.position.y > 1);
        // past the ladder: climbing ends, the body falls back
        Run(2);
        Assert.Equal(0, p.transform.position.y, 3);
        Assert.False(p.ladderUI.activeSelf);
    }

    [Fact]
    public void FiringAimsABulletAtTheCrosshairThenClicksWhenEmpty()
    {
        // With two rounds loaded, the held button fires in its first frame, fires nothing more in
        // the next 5 frames (0.08 s rounds to 5) and fires the second round within 3 more frames.
        Rifle(2, 90);
        Run(0.5f);
        Transform cam = scene.playerCamera.transform;
        Vector3 aim = scene.inputController.PositionWhereToFire;
        Input.Hold("Fire1");
        Run(1 / 60f);
        Transform bullet = GameObject.FindWithTag("PlayerBullet").transform;
        // The bullet must head, within 0.1 degree, at the aim point read before firing; a shot
        // raises noise to 50.
        Assert.True(Vector3.Angle(bullet.forward, aim - bullet.position) < 0.1f);
        Assert.Equal("90/1", Text);
        Assert.Equal(50, scene.player.Noise);
        Run(0.08f);
        Assert.Equal("90/1", Text);
        // recoil pitched the camera up
        Assert.True(cam.forward.y > 1e-4f);
        Run(0.05f);
        Assert.Equal("90/0", Text);

        Input.Release("Fire1");
        // After 2 s, a press with an empty magazine and 90 in reserve plays the idle click, spawns
        // no bullet and does not reload.
        Run(2);
        Press("Fire1");
        Assert.True(scene.rifle.idleSound.isPlaying);
        Assert.Null(GameObject.FindWithTag("PlayerBullet"));
        Assert.Equal("90/0", Text);
    }

    [Fact]
    public void ReloadAnimationEndFillsTheMagazineFromTheReserve()
    {
        // One round and 35 in reserve: the reload hint shows once the magazine is empty, and
        // Reload hides it. The counter still reads 35/0 at 1.4 s and 5/30 at 1.6 s, so the rounds
        // are moved when the animation ends, and 30 taken from 35 leaves 5.
        Rifle(1, 35);
        Run(0.1f);
        Press("Fire1");
        Assert.True(scene.reloadHint.activeSelf);
        Press("Reload");
        Assert.False(scene.reloadHint.activeSelf);
        Run(1.4f);
        Assert.Equal("35/0", Text);
        Run(0.2f);
        Assert.Equal("5/30", Text);
    }

    [Fact]
    public void ReloadFromAShortReserveTakesWhatIsLeft()
    {
        // Ten loaded and 5 in reserve: the reload takes all 5, giving 15 loaded and an empty
        // reserve.
        Rifle(10, 5);
        Run(0.1f);
        Press("Reload");
        Run(1.6f);
        Assert.Equal("0/15", Text);
    }

    [Fact]
    public void CooldownEndingMidReloadDoesNotReenableFire()
    {
        Run(0.1f);
        Input.Hold("Fire1");
        Run(1 / 60f);
        // Fire1 stays held through the reload; the 0.1 s cooldown ends mid-reload
        Press("Reload");
        // At about 1.3 s the reload is still running and the held button has not fired. After
        // release the reload completes (89 in reserve, 30 loaded), and one press fires, giving
        // 89/29.
        Run(1.3f);
        Assert.Equal("90/29", Text);
        Input.Release("Fire1");
        Run(0.3f);
        Press("Fire1");
        Assert.Equal("89/29", Text);
    }

    [Fact]
    public void SavedSniperScopesTheCamera()
    {
        // The sniper is chosen by preference; Scope sets field of view 10 and moves the camera to
        // the scope point, and a second press restores 60 and the exact earlier position.
        Save(Prefs, "{\"currentWeapon\":\"Sniper\"}");
        Run(0.5f);
        Camera cam = Camera.main;
        Vector3 normal = cam.transform.position;
        Press("Scope");
        Run(0.1f);
        Assert.True(scene.sniper.ScopeImage.activeSelf);
        Assert.Equal(10, cam.fieldOfView);
        Assert.True(Vector3.Distance(scene.sniper.ScopePosition.position, cam.transform.position) < 0.01f);
        Press("Scope");
        Assert.False(scene.sniper.ScopeImage.activeSelf);
        Assert.Equal(60, cam.fieldOfView);
        Assert.Equal(normal, cam.transform.position);
    }

    [Fact]
    public void MouseTurnsCameraAndPlayerAndAWallPullsTheCameraIn()
    {
        TPSCameraBehaviour cam = scene.playerCamera;
        // This places the player 1.5 in front of the wall at z = -30.
        scene.player.transform.position = new Vector3(0, 0, -28.5f);
        Run(0.1f);
        // the wall at z=-30 cuts the 2 m distance to 1 m, less 0.25
        Assert.Equal(0.75f, Vector3.Distance(cam.transform.position, cam.target.position), 2);

        Input.SetAxis("Mouse X", 3);
        Input.SetAxis("Mouse Y", -5);
        Run(0.5f);
        // yaw 30 frames x 3 = 90; pitch clamped at 30
        Input.SetAxis("Mouse X", 0);
        Run(1);
        Assert.True(Vector3.Distance(new Vector3(30, 90, 0), cam.transform.eulerAngles) < 0.1f);
        // The body takes the camera's yaw of 90 but none of its pitch.
        Assert.True(Vector3.Distance(new Vector3(0, 90, 0), scene.player.transform.eulerAngles) < 0.1f);
        Input.SetAxis("Mouse Y", 10);
        Run(1);
        // pitch clamped at -50
        Assert.Equal(310, cam.transform.eulerAngles.x, 1);
    }

    [Fact]
    public void ChestLooksAtTheAimTargetExceptWhileReloading()
    {
        PlayerHandsBahaviour h = Object.FindObjectOfType<PlayerHandsBahaviour>();
        Run(0.5f);
        // Under 1 degree means the chest tracks the target; it drifts past 10 during the reload
        // and is back under 1 once 1.7 s have passed since the presses.
        Assert.True(Off(h) < 1);
        Press("Fire1");
        Press("Reload");
        // the target moves up while reloading; the chest stays
        Input.SetAxis("Mouse Y", -5);
        Run(0.5f);
        Assert.True(Off(h) > 10);
        Run(1.2f);
        Assert.True(Off(h) < 1);
    }

    /// <summary>
    /// The angle, in degrees, between the chest's forward direction and the direction from the
    /// chest to the target.
    /// </summary>
    static float Off(PlayerHandsBahaviour h)
    {
        return Vector3.Angle(h.chest.forward, h.target.position - h.chest.position);
    }
}
