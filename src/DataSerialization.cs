/*
 * Stores serializable data as JSON text in files named inside Application.persistentDataPath,
 * using JsonUtility in both directions.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes serializable data as JSON files under Application.persistentDataPath.
/// </summary>
public static class DataSerialization
{
    public static bool IsFileExists(string fileName)
    {
        return File.Exists(GetPath(fileName));
    }

    public static T Load<T>(string fileName)
    {
        // A missing file makes ReadAllText throw, so callers check IsFileExists first, as SaveLoad
        // does.
        return JsonUtility.FromJson<T>(File.ReadAllText(GetPath(fileName)));
    }

    public static void Save<T>(string fileName, T data)
    {
        File.WriteAllText(GetPath(fileName), JsonUtility.ToJson(data));
    }

    private static string GetPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
