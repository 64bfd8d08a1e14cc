// The example's start: it loads the main menu, then reads lines from standard input, runs the
// frames that each asks for and shows after it what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Engine.BuildScene = Scenes.Build;
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        Console.WriteLine("save file: " + Application.persistentDataPath + "/PlayerData.data");
        Console.WriteLine(Show());
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
        {
            Play(line);
            Console.WriteLine(Show());
        }
    }

    /// <summary>
    /// A menu button with its argument ("SetQuality 2"), clicked before one frame; or keys and buttons
    /// (Escape, Return, Jump, Fire1, Fire2) pressed in the first frame, left or right held, and the
    /// seconds to run ("right Jump 1.5", "wait 3"), one frame when none are given.
    /// </summary>
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float seconds = 0;
        if (!Click(words))
            foreach (var word in words)
            {
                if (word == "left" || word == "right") Input.Horizontal = word == "left" ? -1 : 1;
                else if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var given)) seconds = given;
                else if (word != "wait") Input.Down.Add(word);
            }
        var scene = SceneManager.GetActiveScene().name;
        for (int frame = 0; frame < Math.Max(1, Math.Round(seconds / Engine.FrameSeconds)) && !Application.quitting; frame++)
        {
            scene = SceneManager.GetActiveScene().name;
            Engine.Frame();
        }
        // A scene loaded in the last frame starts its scripts in the next.
        if (SceneManager.GetActiveScene().name != scene) Engine.Frame();
        Input.Horizontal = 0;
    }

    static bool Click(string[] words)
    {
        foreach (MonoBehaviour target in new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<Menu>(), UnityEngine.Object.FindObjectOfType<PlayerMovement>() })
        {
            var method = target?.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null) continue;
            Engine.Send(target, words[0], method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            return true;
        }
        return false;
    }

    public static string Show()
    {
        var text = "scene " + SceneManager.GetActiveScene().name;
        var player = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
        if (player != null)
            text += $" | player {(Vector2)player.transform.position} health {player.currentHealth} (bar {player.healthbar.slider.value})"
                + $" sword {player.sword} (bar {player.swordbar.slider.value})" + (player.dialogue?.activeSelf == true ? " | dialogue" : "");
        if (Menu.GamePaused) text += " | paused";
        var enemies = UnityEngine.Object.FindObjectsOfType<EnemyController>().Count(e => e.enabled);
        if (enemies > 0) text += " | enemies " + enemies;
        if (AudioSource.Played.Count > 0)
            text += " | sounds " + string.Join(", ", AudioSource.Played.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key));
        AudioSource.Played.Clear();
        return text;
    }
}
