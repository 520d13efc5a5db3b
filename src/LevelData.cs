/*
 * Saved level list; FileName is built from the type name, giving LevelData.dat.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelData
{
    public string FileName
    {
        get
        {
            return GetType().Name + ".dat";
        }
    }
    public Level[] levels;
}
