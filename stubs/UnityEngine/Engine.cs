// A plain stand-in for the Unity engine: not Unity, only the members that menuCombine.cs calls,
// and PlayerLoop, which lets a host play the engine's part (creating objects, running frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            PlayerLoop.Step(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
    }

    public class AsyncOperation
    {
        internal volatile bool done;
        public bool isDone => done;
    }

    public class GameObject
    {
        static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string name;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable and stops
        /// Update and the coroutines of an inactive object.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => all.Find(o => o.activeSelf && o.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // As Unity's serializer does, a behaviour's public string fields start as "".
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.FieldType == typeof(string) && field.GetValue(component) == null) field.SetValue(component, "");
            component.gameObject = this;
            components.Add(component);
            // Awake and OnEnable are never sent, unlike Unity, which calls them inside
            // AddComponent; only Start and Update reach a behaviour here.
            if (component is MonoBehaviour behaviour) PlayerLoop.behaviours.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal static void Clear() => all.Clear();
    }

    // Not Unity's: the host's handle on the engine. One thread: Start once, then Update, then the coroutines that are ready.
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last;
        static int frame;

        public static void NewScene()
        {
            behaviours.Clear();
            coroutines.Clear();
            GameObject.Clear();
            SceneManager.loadedScene = null;
            last = clock.Elapsed.TotalSeconds;
        }

        public static void Frame()
        {
            frame++;
            double now = clock.Elapsed.TotalSeconds;
            // The full wall time since the last frame or NewScene, with no cap, unlike Unity,
            // which clamps deltaTime to Time.maximumDeltaTime.
            Time.deltaTime = (float)(now - last);
            last = now;
            foreach (var behaviour in behaviours.ToArray())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            foreach (var behaviour in behaviours.ToArray()) Send(behaviour, "Update");
            foreach (var coroutine in coroutines.ToArray())
                if (coroutine.frame < frame && (coroutine.routine.Current is not AsyncOperation operation || operation.isDone)) Step(coroutine);
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            try
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Runs the routine up to its next yield; an exception ends that routine only, as in Unity.
        internal static void Step(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            try
            {
                if (!coroutine.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            coroutine.frame = frame;
            coroutines.Add(coroutine);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence, so the numbers differ from what Unity gives for
        /// the same seed.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    // The art is a placeholder: a sprite is its name.
    public class Sprite
    {
        public string name;

        public Sprite(string name) => this.name = name;
    }

    public static class Application
    {
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
    }

    // Kept in a file in the data folder, so that they outlast a restart.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string file => Application.dataPath + "/PlayerPrefs.json";

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static string GetString(string key) => Prefs.TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Also fills public properties, unlike Unity's JsonUtility, which reads only serializable
        /// fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Not Unity's: the number of the scene last asked for, for the host; the other scenes are not in this program.
        public static int? loadedScene;

        public static void LoadScene(int sceneBuildIndex)
        {
            Debug.Log("LoadScene " + sceneBuildIndex);
            loadedScene = sceneBuildIndex;
        }
    }
}
