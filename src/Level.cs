using System;

/// <summary>
/// One level of LevelData: whether it can be played, its mission text and its time in seconds.
/// </summary>
[Serializable]
public struct Level
{
    public bool isUnlocked;
    public string missionDescription;
    public float time;
}
