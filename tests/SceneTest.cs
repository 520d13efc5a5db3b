using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene, its saved files in a new folder, and runs it as the start does:
/// input through the engine's Input, time in frames of 1/60 s.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game").FullName;
    protected GameScene scene;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        UnityEngine.Random.InitState(1);
        scene = GameScene.Build();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    protected static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds * 60); frame > 0; frame--)
        {
            Engine.Frame(1f / 60);
        }
    }

    protected static void Press(string button)
    {
        Input.Hold(button);
        Run(1f / 60);
        Input.Release(button);
    }

    protected void Save(string fileName, string json)
    {
        File.WriteAllText(Path.Combine(dataPath, fileName), json);
    }

    protected static T Get<T>(object target, string field)
    {
        return GameScene.Get<T>(target, field);
    }
}
