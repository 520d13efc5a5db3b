/*
 * Drives a freshly built scene through the mission flow: the countdown and fail screen, reaching
 * the flag and the level unlocks saved to LevelData.dat, player preferences read from
 * PlayerPreferences.dat, and the ammo and health reward-video screens. Tests that need saved
 * preferences write them with Save before their first Run. The level file is read back from disk,
 * so the assertions see what the game wrote and not only its in-memory state.
 */
using System.IO;
using System.Linq;
using SolveDor.Ad;
using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
    /// <summary>
    /// Returns each level's unlock flag in stored order, so the checks compare against arrays such
    /// as {true, false, false} for the three levels.
    /// </summary>
    private bool[] Unlocked(LevelData data)
    {
        return data.levels.Select(level => level.isUnlocked).ToArray();
    }

    private LevelData SavedLevels()
    {
        // The file is re-read on every call, so two calls in one test can see two different saves.
        return JsonUtility.FromJson<LevelData>(File.ReadAllText(Path.Combine(dataPath, "LevelData.dat")));
    }

    private void WalkIntoFlag()
    {
        // The test relies on z = 57 plus 60 frames of forward input reaching the flag.
        scene.player.transform.position = new Vector3(0, 0, 57);
        Input.SetAxis("Vertical", 1);
        Run(1);
        Input.SetAxis("Vertical", 0);
    }

    [Fact]
    public void MissionTextShowsAndTheCountdownRunsToTheFailScreen()
    {
        // Once 1.5 s have run the timer reads 00:01:58; the next 119 s bring the total to 120.5 s,
        // by which point the fail screen must be up.
        Run(1.5f);
        Assert.Equal("Reach the flag", scene.missionText.text);
        Assert.Equal("00:01:58", scene.timerText.text);

        Run(119);
        Assert.True(UIManager.Instance.levelFailScreen.activeSelf);
        // With the fail screen up, 60 frames of held forward input must leave the player exactly
        // where it stood.
        Input.SetAxis("Vertical", 1);
        Vector3 stopped = scene.player.transform.position;
        Run(1);
        Assert.Equal(stopped, scene.player.transform.position);
    }

    [Fact]
    public void LevelProgressIsWrittenLoadedUnlockedAtTheFlagAndSavedOnQuit()
    {
        // Six frames are enough for the level file to be written, with only the first level
        // unlocked.
        Run(0.1f);
        Assert.Equal(new[] { true, false, false }, Unlocked(SavedLevels()));
        Assert.Equal("Clear the street", SavedLevels().levels[1].missionDescription);

        WalkIntoFlag();
        // The completed screen is delayed: it is not up after 1 s of walking plus 3 s, but it is
        // up 1 s later.
        Run(3);
        Assert.False(UIManager.Instance.levelCompletedScreen.activeSelf);
        Run(1);
        Assert.True(UIManager.Instance.levelCompletedScreen.activeSelf);
        Assert.Equal(new[] { true, true, false }, Unlocked(SavedLevels()));

        // Rebuilding in the same data folder checks that the unlock is loaded back rather than
        // reset.
        GameScene.Build();
        Run(0.1f);
        Assert.Equal(new[] { true, true, false }, Unlocked(LevelManager.Instance.levelData));
        // Quit must save, and the test expects the replaced current level's time of 60 in the
        // first saved level.
        LevelManager.Instance.CurrentLevel = new Level { isUnlocked = true, missionDescription = "Reach the flag", time = 60 };
        Engine.Quit();
        Assert.Equal(60, SavedLevels().levels[0].time);
    }

    [Fact]
    public void CompletingTheLastLevelUnlocksNothing()
    {
        // This is set before the first frame, so the scene starts on level id 3, the last one;
        // completing it leaves the saved flags as they were at the start.
        Object.FindObjectOfType<LevelManager>().currentLevelId = 3;
        Run(0.1f);
        Assert.Equal("Rescue the surgeon", scene.missionText.text);
        WalkIntoFlag();
        Run(4);
        Assert.True(UIManager.Instance.levelCompletedScreen.activeSelf);
        Assert.Equal(new[] { true, false, false }, Unlocked(SavedLevels()));
    }

    [Fact]
    public void SavedPreferencesChooseTheWeaponItsAmmoAndTheSound()
    {
        // The sniper entry holds 3 rounds in the magazine and 12 in reserve, shown as "12/3"
        // (reserve/magazine); sound off gives listener volume 0.
        Save("PlayerPreferences.dat", "{\"currentWeapon\":\"Sniper\",\"isSoundOn\":false,\"boughtWeapons\":[{\"weaponTag\":\"Sniper\",\"bulletsInMagazine\":3,\"bulletsCount\":12}]}");
        Run(0.1f);
        Assert.Same(scene.sniper, scene.player.WeaponBehavior);
        Assert.True(scene.sniper.gameObject.activeInHierarchy);
        Assert.Equal("12/3", scene.player.bulletsCountText.text);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void ANewPlayerKeepsTheSceneWeaponWithStartingAmmo()
    {
        // With no preference file the rifle stays, and the hand-set magazine of 1 does not
        // survive: the counter shows 90 reserve over 30.
        scene.rifle.bulletsInMag = 1;
        Run(0.1f);
        Assert.Same(scene.rifle, scene.player.WeaponBehavior);
        Assert.False(scene.sniper.gameObject.activeSelf);
        Assert.Equal("90/30", scene.player.bulletsCountText.text);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void RunningOutOfAmmoStopsTheGameAndAVideoRefills()
    {
        // One round and an empty reserve: a single shot empties the rifle, which opens the refill
        // screen and stops the game.
        Save("PlayerPreferences.dat", "{\"boughtWeapons\":[{\"weaponTag\":\"Rifle\",\"bulletsInMagazine\":1,\"bulletsCount\":0}]}");
        Run(0.5f);
        Press("Fire1");
        Run(0.1f);
        Assert.True(scene.refillAmmoScreen.activeSelf);
        Assert.True(GameManager.Instance.IsGameStopped);

        // With a video available the refill closes the screen, resumes the game and leaves 20 in
        // reserve over a full magazine of 30.
        UIManager.Instance.RefillAmmo();
        Run(0.1f);
        Assert.False(scene.refillAmmoScreen.activeSelf);
        Assert.False(GameManager.Instance.IsGameStopped);
        Assert.Equal("20/30", scene.player.bulletsCountText.text);
    }

    [Fact]
    public void AVideoRegainsHealthAndCloseScreenClosesBoth()
    {
        Run(0.1f);
        UIManager.Instance.ToggleScreen(ScreenType.RegainHealth, true);
        Run(0.1f);
        // Health is zeroed after the screen opens; RegainHealth must restore it to 100, update the
        // bar and close its own screen.
        scene.player.health = 0;
        UIManager.Instance.RegainHealth();
        Run(0.1f);
        Assert.Equal(100, scene.player.health);
        Assert.Equal(100, scene.player.healthBar.value);
        Assert.False(scene.regainHealthScreen.activeSelf);

        // With both reward screens open, a single CloseScreen must close both and restart the game
        // and the timer.
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
        UIManager.Instance.ToggleScreen(ScreenType.RegainHealth, true);
        Run(0.1f);
        UIManager.Instance.CloseScreen();
        Run(0.1f);
        Assert.False(scene.refillAmmoScreen.activeSelf || scene.regainHealthScreen.activeSelf);
        Assert.False(GameManager.Instance.IsGameStopped);
        Assert.True(UIManager.Instance.isTimerRunning);
    }

    [Fact]
    public void WithoutAVideoTheRewardScreensStayOpen()
    {
        // NoFill makes the ad service offer no video, so neither reward is granted: the reserve
        // stays at 90, health stays at 10 and both screens stay open.
        IronSource.NoFill = true;
        Run(0.1f);
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
        UIManager.Instance.ToggleScreen(ScreenType.RegainHealth, true);
        Run(0.1f);
        scene.player.health = 10;
        UIManager.Instance.RefillAmmo();
        UIManager.Instance.RegainHealth();
        Run(0.1f);
        Assert.True(scene.refillAmmoScreen.activeSelf && scene.regainHealthScreen.activeSelf);
        Assert.Equal(90, scene.rifle.bulletsAmount);
        Assert.Equal(10, scene.player.health);
    }

    [Fact]
    public void LaunchResetsTheAdsPreferenceAndShowsAVideoOrAsksTheInHouseServer()
    {
        PlayerPrefs.SetInt("ads", 1);
        bool rewarded = false;
        // The handler is attached before the first frame so that a reward fired during launch is
        // caught.
        IronSourceEvents.onRewardedVideoAdRewardedEvent += placement => rewarded = true;
        Run(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("ads"));
        Assert.True(rewarded);
        Assert.Equal(0, InHouseAd.Instance.RequestCount);

        GameScene.Build();
        // On the second build, NoFill is set before the first frame, so launch falls back to
        // exactly one in-house request.
        IronSource.NoFill = true;
        Run(0.1f);
        Assert.Equal(1, InHouseAd.Instance.RequestCount);
    }

    [Fact]
    public void AnOpenScreenStopsTheGameAndEndGameKillsThePlayer()
    {
        Run(0.1f);
        // The first entry of disappearingUI is tracked as the HUD that an open screen hides.
        GameObject hud = scene.player.disappearingUI[0];
        UIManager.Instance.ToggleScreen(ScreenType.RefillAmmo, true);
        Run(0.1f);
        Assert.False(hud.activeSelf);
        Assert.False(UIManager.Instance.isTimerRunning);
        UIManager.Instance.CloseScreen();
        Run(0.1f);
        Assert.True(hud.activeSelf);

        // EndGame is checked without running a frame, so its effects must apply at once.
        GameManager.Instance.EndGame();
        Assert.False(scene.player.IsAlive);
        Assert.False(hud.activeSelf);
        Assert.True(UIManager.Instance.levelFailScreen.activeSelf);
        Assert.False(UIManager.Instance.isTimerRunning);
    }
}
