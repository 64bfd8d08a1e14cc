// Stand-in for the Unity engine (not Unity itself): the frame loop that a host drives, with time,
// input, scenes and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side: it builds each scene that is loaded and runs the frames.</summary>
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;
        public static Action<string> BuildScene;
        internal static double now;
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>One frame of FrameSeconds times Time.timeScale.</summary>
        public static void Frame()
        {
            Time.deltaTime = FrameSeconds * Time.timeScale;
            now += Time.deltaTime;
            var scripts = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts.Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            var running = scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy);
            foreach (var script in running.Where(s => !s.started).ToList())
            {
                script.started = true;
                Send(script, "Start");
            }
            // Here FixedUpdate and the physics step run once per frame with the scaled delta.
            // Unity runs them on a fixed step, so it may run them zero or several times in a frame
            // when timeScale is not 1.
            if (Time.deltaTime > 0)
            {
                foreach (var script in running) Send(script, "FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            foreach (var script in running) Send(script, "Update");
            foreach (var coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && now + 1e-6 >= coroutine.wake) coroutine.Resume();

            if (SceneManager.pending != null)
                foreach (var g in GameObject.all.Where(g => !g.kept)) g.doomed = true;
            foreach (var g in GameObject.all.Where(g => g.doomed)) g.SetActive(false);
            GameObject.all.RemoveAll(g => g.doomed);
            coroutines.RemoveAll(c => c.owner.gameObject.doomed);
            Input.Down.Clear();
            if (SceneManager.pending != null)
            {
                SceneManager.active = SceneManager.pending;
                SceneManager.pending = null;
                BuildScene?.Invoke(SceneManager.active);
            }
        }

        /// <summary>Empties the world and sets time, input and sound back, for a new run.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            Physics2D.contacts.Clear();
            now = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            AudioSource.Played.Clear();
            Input.Down.Clear();
            Input.Horizontal = 0;
            Application.quitting = false;
            SceneManager.pending = null;
            SceneManager.active = "";
        }

        /// <summary>Calls a script's method by name; what it throws is logged and the loop goes on.</summary>
        public static void Send(MonoBehaviour script, string method, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    internal class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wake;

        internal void Resume()
        {
            try
            {
                if (routine.MoveNext())
                {
                    // Any yield but WaitForSeconds wakes at the current time. So a coroutine that
                    // yields null in Update resumes in that same frame's coroutine pass, while
                    // Unity resumes it in the next frame.
                    wake = Engine.now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
            Engine.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float fixedDeltaTime = Engine.FrameSeconds;
        public static float time => (float)Engine.now;
    }

    public enum KeyCode { Return, Escape }

    /// <summary>The host sets the keys and buttons pressed in this frame, and the Horizontal axis held.</summary>
    public static class Input
    {
        public static HashSet<string> Down = new HashSet<string>();
        public static float Horizontal;

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => Down.Contains(buttonName);
        /// <summary>
        /// Every axis but Horizontal reads 0 in this stub, unlike Unity, where Vertical and other
        /// set-up axes read their input.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Horizontal : 0;
    }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH if set, else a folder under the user's local data.</summary>
        public static string persistentDataPath = Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin")).FullName;
        public static bool quitting;

        public static void Quit() => quitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static string pending, active = "";

        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
