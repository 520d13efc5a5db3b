/*
 * Checks the world around the player: entering, driving and leaving the car; bullet damage counted
 * down on the car's XP bar until it explodes and hits what is near; the helicopter's legs and
 * turns; the mini-map and big map cameras; and the radio and victory sounds. AimAtCar turns the
 * view by mouse and waits, and the tests that use or shoot the car call it first. The explosion
 * tests raise bullet damage to 250 so that few hits are needed.
 */
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    [Fact]
    public void GetInDriveAndGetOutOfTheCar()
    {
        // Once the view is aimed the car button must show, and Use puts the player in the car.
        AimAtCar();
        Assert.True(scene.carButton.activeSelf);
        Press("Use");
        Assert.True(scene.player.IsDrivingCar);
        Transform car = scene.car.transform;
        Input.SetAxis("Vertical", 1);
        // Half a second of throttle brings the car to a z of 8 to 12 and the engine pitch to 1.5
        // to 2. Steering then yaws it by 20 to 40 degrees, with the camera kept 8 from the car.
        Run(0.5f);
        Assert.InRange(car.position.z, 8, 12);
        Assert.InRange(car.GetComponent<AudioSource>().pitch, 1.5f, 2);
        Input.SetAxis("Horizontal", 1);
        Run(0.5f);
        Assert.InRange(car.eulerAngles.y, 20, 40);
        Assert.Equal(8, Vector3.Distance(scene.playerCamera.transform.position, car.position), 2);

        // A touch of the mouse after the camera has followed the car's turn moves it by the touch alone.
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Mouse X", 1);
        Run(1f / 60);
        Input.SetAxis("Mouse X", 0);
        Run(1);
        Assert.Equal(car.eulerAngles.y + 1, scene.playerCamera.transform.eulerAngles.y, 1f);
        // The drive inputs are set again before leaving, so the car would move if it were not
        // braked.
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);

        // Out of the car, the same input walks the player and leaves the car braked.
        Press("Use");
        Assert.False(scene.player.IsDrivingCar);
        Vector3 parked = car.position;
        Run(0.5f);
        // Unity's Vector3 == allows tiny differences, so this checks that the car has not moved
        // beyond rounding.
        Assert.True(parked == car.position);
    }

    [Fact]
    public void BulletsWearTheCarDownUntilItBlowsUpWhatIsNear()
    {
        scene.playerBullet.GetComponent<BulletBehaviour>().damage = 250;
        // The enemy is placed beside the car with a detection radius of 0.
        scene.enemy.transform.position = new Vector3(4.5f, 0, 1);
        scene.enemy.playerRadiusDetect = 0;
        AimAtCar();
        Press("Fire1");
        Run(0.3f);
        // One hit at 250 damage leaves 75 XP, shown on both the text and the slider.
        Assert.Equal("Vehicle XP: 75", scene.car.textXp.text);
        Assert.Equal(75, scene.car.sliderXP.value);

        Input.Hold("Fire1");
        Run(1);
        Assert.Equal("Vehicle XP: 0", scene.car.textXp.text);
        // Holding fire until the XP reaches 0 blows the car up: the test expects 5 earned cash,
        // the nearby player dead and the fail screen shown.
        Assert.Equal(5, scene.player.EarnedCash);
        Assert.True(UIManager.Instance.levelFailScreen.activeSelf);
        Assert.False(scene.player.IsAlive);
    }

    [Fact]
    public void CarExplodesOnceAndSparesAFarPlayer()
    {
        scene.playerBullet.GetComponent<BulletBehaviour>().damage = 250;
        // From (2.5, 0, -6) the player shoots the car after 1 s and, from there, survives its
        // explosion.
        scene.player.transform.position = new Vector3(2.5f, 0, -6);
        Run(1);
        Input.Hold("Fire1");
        Run(1.5f);
        Assert.Equal("Vehicle XP: 0", scene.car.textXp.text);
        Assert.False(UIManager.Instance.levelFailScreen.activeSelf);

        // A grenade's blast on the wreck, the player now beside it, changes nothing.
        Input.Release("Fire1");
        scene.player.transform.position = Vector3.zero;
        Run(0.1f);
        // Explode is called directly on the wreck; with the player now beside it, nothing may end
        // the game.
        scene.car.Explode();
        Run(0.1f);
        Assert.False(UIManager.Instance.levelFailScreen.activeSelf);
    }

    [Fact]
    public void HelicopterFliesLegsAndTurnsWithRotorAndSound()
    {
        Transform heli = scene.helicopter.transform, rotor = scene.helicopter.rotor.transform;
        Quaternion spin = rotor.localRotation;
        // In 36 frames the helicopter reaches a z of 60 to 61 and its rotor has turned. For the
        // next 2 s it holds its position while turning to a yaw of 30 to 50, and 9 s later it has
        // flown back below its turning point's z.
        Run(0.6f);
        Assert.InRange(heli.position.z, 60, 61);
        Assert.NotEqual(0, Quaternion.Angle(spin, rotor.localRotation));
        Vector3 turnAt = heli.position;
        Run(2);
        Assert.True(turnAt == heli.position);
        Assert.InRange(heli.eulerAngles.y, 30, 50);
        Run(9);
        Assert.True(heli.position.z < turnAt.z - 1);

        // An open screen stops the game, which silences the rotor sound; closing the screen brings
        // it back.
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
        Run(0.1f);
        Assert.False(scene.helicopter.heliSound.isPlaying);
        UIManager.Instance.CloseScreen();
        Run(0.1f);
        Assert.True(scene.helicopter.heliSound.isPlaying);
    }

    [Fact]
    public void HelicopterFacingWestTurnsRightRoundAcrossTheWrap()
    {
        Transform heli = scene.helicopter.transform;
        // Starting from yaw 270, a right turn passes from 360 to 0 on its way to 90.
        heli.rotation = Quaternion.Euler(0, 270, 0);
        Run(9.8f);
        // back along the first leg, eastward
        Assert.InRange(heli.eulerAngles.y, 89, 91);
        Assert.InRange(heli.position.x, -10, 0);
        Assert.Equal(50, heli.position.z, 1f);
    }

    [Fact]
    public void MiniMapFollowsThePlayerAndPinsFarIcons()
    {
        Transform icon = scene.enemyIcon.transform, map = scene.miniMapCamera.transform;
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Mouse X", 2);
        Run(0.5f);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Mouse X", 0);
        Run(1);
        Vector3 p = scene.player.transform.position;
        // The map camera sits 50 above the player, looks straight down (pitch 90) and shares the
        // player camera's yaw; the enemy icon at (0, 20, 20) is near enough to be drawn in place.
        Assert.True(new Vector3(p.x, 50, p.z) == map.position);
        Assert.Equal(scene.playerCamera.transform.eulerAngles.y, map.eulerAngles.y, 1);
        Assert.Equal(90, map.eulerAngles.x, 1);
        Assert.True(new Vector3(0, 20, 20) == icon.position);

        // 70 away, the icon is drawn 40 from the player toward the enemy; back near, in place.
        scene.player.transform.position = new Vector3(0, 0, -50);
        Run(0.1f);
        // The player is at z -50 and the enemy at z 20, 70 apart, so the icon is pinned at -50 +
        // 40 = -10.
        Assert.True(new Vector3(0, 20, -10) == icon.position);
        scene.player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.True(new Vector3(0, 20, 20) == icon.position);
    }

    [Fact]
    public void BigMapOpensZoomsPansAndCloses()
    {
        Camera cam = scene.bigMapCamera;
        Run(0.1f);
        // Activating the panel turns the big map camera on at size 100, and zooming out at 100
        // leaves it there.
        scene.bigMapPanel.SetActive(true);
        Assert.True(cam.gameObject.activeSelf);
        Assert.Equal(100, cam.orthographicSize);
        scene.bigMap.OnZoomOutClick();
        Assert.Equal(100, cam.orthographicSize);
        // steps of 30 stop at the closest size, 20, and zoom out from there
        for (int i = 0; i < 5; i++)
        {
            // The sizes go 100, 70, 40, then 20, where they stop.
            scene.bigMap.OnZoomInClick();
        }
        Assert.Equal(20, cam.orthographicSize);
        scene.bigMap.OnZoomOutClick();
        // Zooming out from 20 adds 30.
        Assert.Equal(50, cam.orthographicSize);

        scene.bigMap.OnPointerDown(null);
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 2);
        scene.bigMap.OnDrag(null);
        // A drag with Mouse X 1 and Mouse Y 2 moves the camera the opposite way, by 5 units per
        // unit of input.
        Assert.True(new Vector3(-5, 100, -10) == cam.transform.localPosition);
        scene.bigMap.OnBackClick();
        Assert.False(cam.gameObject.activeSelf);
    }

    [Fact]
    public void RadioChattersOnlyWhileTheGameRunsAndVictoryPlaysAtTheFlag()
    {
        // For 44 half seconds (22 s) with a screen open, the radio must never play.
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
        for (int i = 0; i < 44; i++)
        {
            Run(0.5f);
            Assert.False(scene.radio.isPlaying);
        }
        UIManager.Instance.CloseScreen();
        // After the close the radio must start between 5 and 20.5 s, polled every 0.5 s for up to
        // 30 s.
        float t = 0;
        for (; t < 30 && !scene.radio.isPlaying; t += 0.5f)
        {
            Run(0.5f);
        }
        Assert.InRange(t, 5, 20.5f);

        // This is the same walk into the flag as in the mission tests, which must start the
        // victory sound.
        scene.player.transform.position = new Vector3(0, 0, 57);
        Input.SetAxis("Vertical", 1);
        Run(1);
        Assert.True(scene.victory.isPlaying);
    }

    private static void AimAtCar()
    {
        // Waits 0.5 s, turns the view for 15 frames at Mouse X 3, then lets it settle for 1 s.
        Run(0.5f);
        Input.SetAxis("Mouse X", 3);
        Run(0.25f);
        Input.SetAxis("Mouse X", 0);
        Run(1);
    }
}
