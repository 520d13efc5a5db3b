/*
 * Persistent singleton that owns the level save data. At startup it loads the file, or writes the
 * inspector's default data when no file exists. It saves on unlock and on quit, and exposes the
 * level selected by currentLevelId.
 */
using UnityEngine;
using SolveDor.Ad;

public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;
    public static LevelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelManager>();
            }
            return _instance;
        }
    }

    public LevelData levelData;
    /// <summary>
    /// One-based: level 1 is levels[0], as CurrentLevel reads levels[currentLevelId - 1].
    /// </summary>
    public int currentLevelId;

    private void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
       LoadData();
    }

    private void LoadData()
    {
        if (DataSerialization.IsFileExists(levelData.FileName))
        {
            levelData = DataSerialization.Load<LevelData>(levelData.FileName);
        }
        else
        {
            SaveData();
        }
    }

    public void SaveData()
    {
        DataSerialization.Save(levelData.FileName, levelData);
    }

    private void DeleteData()
    {
        DataSerialization.Save(levelData.FileName, string.Empty);
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }

    public void UnlockNextLevel()
    {
        UIManager.Instance.isTimerRunning = false;

        // Because the id is one-based, levels[currentLevelId] is the next level: id 3 unlocks
        // levels[3], which is level 4. On the last level the guard skips the unlock, but the
        // completed screen still shows.
        if (currentLevelId < levelData.levels.Length)
        {
            levelData.levels[currentLevelId].isUnlocked = true;
            SaveData();
        }

        UIManager.Instance.levelCompletedScreen.SetActive(true);
    }

    public Level CurrentLevel
    {
        get 
        {
            return levelData.levels[currentLevelId - 1];
        }
        set
        {
            levelData.levels[currentLevelId - 1] = value;
        }
    }
}
