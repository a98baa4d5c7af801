// A plain stand-in for the Unity engine, which does not run here and is not rebuilt:
// the frame step and coroutines for the host, and the engine's small static services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: it builds the scene, then calls Step once a frame.
    public static class Engine
    {
        /// <summary>
        /// Every frame moves the clock by exactly this much, unlike Unity, where frame time follows
        /// the real clock.
        /// </summary>
        public const float frameTime = 0.02f;
        internal static float time;
        public static bool quit;
        public static Action<string> loadLevel;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static List<Routine> routines = new List<Routine>();
        static string levelToLoad;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wakeAt;
        }

        // True while a coroutine is still waiting to go on.
        public static bool busy { get { return routines.Any(r => r.owner != null); } }

        public static void Step()
        {
            time += frameTime;
            var behaviours = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b != null)) Call(behaviour, "Update");
            foreach (var routine in routines.ToList())
            {
                if (routine.owner != null && routine.wakeAt <= time + 0.0001f && Advance(routine)) continue;
                if (routine.owner == null || routine.stack.Count == 0) routines.Remove(routine);
            }
            Input.EndFrame();
            if (levelToLoad != null) Load();
        }

        internal static void LoadLevel(string name) { levelToLoad = name; }

        static void Load()
        {
            foreach (var go in objects.ToList()) Object.Destroy(go);
            routines.Clear();
            Application.loadedLevelName = levelToLoad;
            levelToLoad = null;
            loadLevel(Application.loadedLevelName);
        }

        internal static void Start(MonoBehaviour owner, IEnumerator enumerator)
        {
            var routine = new Routine { owner = owner };
            routine.stack.Push(enumerator);
            if (Advance(routine)) routines.Add(routine);
        }

        // Runs a coroutine to its next wait; a yielded IEnumerator runs to its end first.
        static bool Advance(Routine routine)
        {
            while (routine.stack.Count > 0)
            {
                var top = routine.stack.Peek();
                if (!top.MoveNext())
                {
                    routine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    routine.stack.Push(nested);
                    continue;
                }
                var wait = top.Current as WaitForSeconds;
                routine.wakeAt = time + Math.Max(wait == null ? 0f : wait.seconds, frameTime / 2);
                return true;
            }
            return false;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (method != null) return method;
            }
            return null;
        }

        static void Call(MonoBehaviour behaviour, string name)
        {
            var method = Method(behaviour.GetType(), name);
            if (method != null && method.GetParameters().Length == 0) method.Invoke(behaviour, null);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        public static string loadedLevelName = "Main";

        /// <summary>
        /// Only sets a flag that the host's loop checks; in Unity, Quit closes the player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }

        // The scene is destroyed and the host builds it again after this frame.
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    // Set by the host before each frame; presses and releases last one frame.
    public static class Input
    {
        public static bool mouseButton, mouseButtonUp;
        public static Vector3 mousePosition;
        public static KeyCode keyDown;
        public static Touch[] touches = new Touch[0];
        public static bool simulateMouseWithTouches;

        /// <summary>
        /// The button number is ignored, so every button reads the one mouseButton field, where
        /// Unity keeps each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseButton; }

        public static bool GetMouseButtonUp(int button) { return mouseButtonUp; }

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame()
        {
            mouseButtonUp = false;
            keyDown = KeyCode.None;
            touches = new Touch[0];
        }
    }

    // Kept as key=value lines in a plain file beside the program.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these in platform storage such as the registry; here they are lines of a
        /// text file in the program's folder.
        /// </summary>
        static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, string> Read()
        {
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll() { File.Delete(path); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// Draws nothing; Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max) { return random.Next(min, max); }
    }
}
