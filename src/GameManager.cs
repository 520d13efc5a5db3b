using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the state of the game: the player, whether the game is stopped or ended, and the
/// observers that are told of each change. Starts the mission.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    #region Private Variables

    private PlayerBehaviour m_Player;
    private bool m_IsGameStopped;
    private bool m_IsGameEnded;
    private List<IGameNotifier> m_GameNotifiers = new List<IGameNotifier>();

    #endregion

    #region Properties

    /// <summary>
    /// Found when first asked, as icons ask for it before this object's own Awake.
    /// </summary>
    public PlayerBehaviour Player
    {
        get
        {
            if (m_Player == null)
            {
                m_Player = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
            }
            return m_Player;
        }
    }

    /// <summary>
    /// Each change is told to every notifier: GameStopped when it becomes true, GameResumed when
    /// it becomes false.
    /// </summary>
    public bool IsGameStopped
    {
        get { return m_IsGameStopped; }
        set
        {
            if (m_IsGameStopped == value)
            {
                return;
            }
            m_IsGameStopped = value;
            foreach (IGameNotifier notifier in m_GameNotifiers)
            {
                if (value)
                {
                    notifier.GameStopped();
                }
                else
                {
                    notifier.GameResumed();
                }
            }
        }
    }

    public bool IsGameEnded
    {
        get { return m_IsGameEnded; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The mission starts with the level that LevelManager's currentLevelId names.
    /// </summary>
    private void Start()
    {
        UIManager.Instance.SetLevelInfo();
    }

    public void AddGameNotifier(IGameNotifier notifier)
    {
        m_GameNotifiers.Add(notifier);
    }

    /// <summary>
    /// Ends the game once: the notifiers are told, the timer stops and the fail screen opens.
    /// </summary>
    public void EndGame()
    {
        if (m_IsGameEnded)
        {
            return;
        }
        m_IsGameEnded = true;
        foreach (IGameNotifier notifier in m_GameNotifiers)
        {
            notifier.GameEnded();
        }
        UIManager.Instance.isTimerRunning = false;
        UIManager.Instance.levelFailScreen.SetActive(true);
    }

    #endregion
}
