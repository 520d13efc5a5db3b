/*
 * Runs the in-level HUD. It shows the current mission text, counts the level timer down and opens
 * the fail screen at zero. It also shows or hides the ammo-refill and health-regain screens.
 * Showing either screen pauses both the timer and the game through GameManager, and hiding it
 * resumes both. The refill and regain buttons act only when a rewarded video is available: they
 * show the video, grant the reward and close their screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using SolveDor.Ad;
 

public class UIManager : UIManagerBase
{
    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }
            return _instance;
        }
    }

    #region Private Variables

    [SerializeField]
    private Text m_CurrentLevelInfo = null;

    [SerializeField]
    private Text m_CurrentLevelTimer = null;
    #endregion

    #region Public Variables

    public GameObject levelCompletedScreen = null;
    public GameObject levelFailScreen = null;

    [SerializeField]
    private GameObject m_RefillAmmoScreen = null;

    [SerializeField]
    private GameObject m_RegainHealthScreen = null;

    private float m_CurrentTimer;
    public bool isTimerRunning;

    #endregion

    #region Methods

    /// <summary>
    /// Overrides the inherited coroutine behind ToggleScreen. After waitTime it sets the timer, the
    /// game pause and the screen visibility together, so toggle true pauses and false resumes.
    /// </summary>
    protected override IEnumerator WaitAndToggleScreen(ScreenType screenType, bool toggle, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        switch (screenType)
        {
            case ScreenType.RefillAmmo:
                isTimerRunning = !toggle;
                GameManager.Instance.IsGameStopped = toggle;
                m_RefillAmmoScreen.SetActive(toggle);
                break;
            case ScreenType.RegainHealth:
                isTimerRunning = !toggle;
                GameManager.Instance.IsGameStopped = toggle;
                m_RegainHealthScreen.SetActive(toggle);
                break;
        }
    }

    public void SetLevelInfo()
    {
        m_CurrentLevelInfo.text = LevelManager.Instance.CurrentLevel.missionDescription;
        m_CurrentTimer = LevelManager.Instance.CurrentLevel.time;
        isTimerRunning = true;
    }

    private void Update()
    {
        UpdateTimer();
    }

    private void UpdateTimer()
    {
        if (isTimerRunning)
        {
            if (m_CurrentTimer <= 0)
            {
                isTimerRunning = false;
                levelFailScreen.SetActive(true);
            }
            else
            {
                m_CurrentTimer -= Time.deltaTime;
                // The display truncates to whole seconds, so 75.6 shows as 00:01:15. The fail
                // check runs on the next frame after the timer drops to or below 0.
                m_CurrentLevelTimer.text = TimeSpan.FromSeconds((int)m_CurrentTimer).ToString();
            }
        }
    }

    public void RefillAmmo()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
            // The ammo and the screen change are applied in this same call, right after the video
            // is requested.
            GameManager.Instance.Player.WeaponBehavior.bulletsAmount += 50;
            GameManager.Instance.Player.WeaponBehavior.ReloadFinished();
            ToggleScreen(ScreenType.RefillAmmo, false, 0);
        }
    }

    public void RegainHealth()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
            GameManager.Instance.Player.health = 100f;
            GameManager.Instance.Player.healthBar.value = 100f;
            ToggleScreen(ScreenType.RegainHealth, false, 0);
        }
    }

    public void CloseScreen()
    {
        // Hiding each screen also sets isTimerRunning to true and clears IsGameStopped, even if
        // that screen was not open.
        ToggleScreen(ScreenType.RegainHealth, false, 0);
        ToggleScreen(ScreenType.RefillAmmo, false, 0);
    }

    #endregion

}
