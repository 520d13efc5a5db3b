/*
 * Runs a text script against the built scene. Main builds the scene, seeds randomness, reads the
 * file, and passes each non-blank line not starting with # to Run as whitespace-separated words.
 * Run picks a command by its first word and word count; a line it cannot read is reported with its
 * 1-based number and skipped. Time moves only through Engine.Frame in fixed 1/60-second steps, and
 * each wait ends with one status line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: builds the scene and plays a script of input on it, one command a line, with a
/// status line after each wait.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        // Exactly one argument, the script path, is required; otherwise the exit code is 2.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCRIPT");
            return 2;
        }
        GameScene scene = GameScene.Build();
        // The seed is set after the build and before any frame runs, so random draws repeat from
        // run to run.
        UnityEngine.Random.InitState(1);
        string[] lines = File.ReadAllLines(args[0]);
        for (int i = 0; i < lines.Length; i++)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps.
            string[] words = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !words[0].StartsWith("#") && !Run(scene, words))
            {
                Console.WriteLine("line {0}: cannot read \"{1}\"", i + 1, lines[i].Trim());
            }
        }
        return 0;
    }

    private static bool Run(GameScene scene, string[] words)
    {
        float value = 0;
        // The last word is tried as a number with the invariant culture, so 0.5 parses the same in
        // every locale.
        bool number = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (words[0])
        {
            // An axis name may contain spaces: the words between the command and the value are
            // joined. For example, "axis Mouse X 0.5" sets "Mouse X" to 0.5.
            case "axis" when words.Length > 2 && number:
                Input.SetAxis(string.Join(" ", words, 1, words.Length - 2), value);
                return true;
            case "hold" when words.Length == 2:
                Input.Hold(words[1]);
                return true;
            case "release" when words.Length == 2:
                Input.Release(words[1]);
                return true;
            // press holds the button for exactly one frame, then releases it.
            case "press" when words.Length == 2:
                Input.Hold(words[1]);
                Engine.Frame(FrameTime);
                Input.Release(words[1]);
                return true;
            case "wait" when words.Length == 2 && number && value >= 0:
                // Seconds are rounded to whole frames: 0.5 gives 30, and 0.004 gives 0. A wait
                // that runs no frames still prints a status line.
                for (int frame = (int)Math.Round(value / FrameTime); frame > 0; frame--)
                {
                    Engine.Frame(FrameTime);
                }
                Console.WriteLine(Status(scene));
                return true;
            case "click" when words.Length == 2:
                return Click(scene, words[1]);
            case "quit" when words.Length == 1:
                Engine.Quit();
                return true;
        }
        // An unknown command or a wrong word count returns false, which Main reports.
        return false;
    }

    /// <summary>
    /// A UI button or pointer event: the public method of that name on the scene's behaviour
    /// that has it; BigMap is the map button, which opens the big map's panel.
    /// </summary>
    private static bool Click(GameScene scene, string method)
    {
        // BigMap is answered directly and is never searched for by reflection.
        if (method == "BigMap")
        {
            scene.bigMapPanel.SetActive(true);
            return true;
        }
        // The first behaviour with a matching public method wins, searched in the order UIManager,
        // player, big map.
        foreach (MonoBehaviour behaviour in new MonoBehaviour[] { UIManager.Instance, scene.player, scene.bigMap })
        {
            System.Reflection.MethodInfo handler = behaviour.GetType().GetMethod(method);
            // Methods declared on MonoBehaviour itself are skipped, so only the game's own
            // handlers match.
            if (handler != null && handler.DeclaringType != typeof(MonoBehaviour))
            {
                // A method with no parameters is called with none; any other gets a single fresh
                // PointerEventData.
                handler.Invoke(behaviour, handler.GetParameters().Length == 0 ? null : new object[] { new PointerEventData() });
                return true;
            }
        }
        return false;
    }

    private static string Status(GameScene scene)
    {
        // Each screen that is active on its own flag appears by object name, or the list reads
        // none.
        string[] screens = new[] { scene.refillAmmoScreen, scene.regainHealthScreen, UIManager.Instance.levelCompletedScreen, UIManager.Instance.levelFailScreen, scene.bigMapCamera.gameObject }
            .Where(screen => screen.activeSelf).Select(screen => screen.name).ToArray();
        // Enemies are counted through their private isAlive flag.
        int enemies = new MonoBehaviour[] { scene.enemy, scene.advancedEnemy }.Count(enemy => GameScene.Get<bool>(enemy, "isAlive"));
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} health={1:0.#} alive={2} bullets={3} timer={4} mission=\"{5}\" screens={6} enemies={7} cash={8} inCar={9} carXP={10:0.#} unlocked={11}",
            Time.time, scene.player.health, scene.player.IsAlive ? "yes" : "no", scene.player.bulletsCountText.text,
            scene.timerText.text, scene.missionText.text, screens.Length == 0 ? "none" : string.Join(",", screens),
            enemies, scene.player.EarnedCash, scene.player.IsDrivingCar ? "yes" : "no", scene.car.sliderXP.value,
            string.Join(",", LevelManager.Instance.levelData.levels.Select((level, i) => level.isUnlocked ? (i + 1).ToString() : null).Where(id => id != null)));
    }
}
