// Stand-in for the Unity engine and its UI (not Unity's code): only the members that the menu scripts, the other
// stand-ins and the example call. Lifecycle as Unity's: Awake, then OnEnable, when a behaviour's object becomes
// active in the hierarchy; Start at the next frame while active; Invoke when its time comes.
// MonoBehaviour.Frame, which runs one frame, and MonoBehaviour.Later belong to the stand-in alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Only the given object is marked, so a scene load still removes its children. Unity keeps
        /// the whole hierarchy, and only for root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal bool kept;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        void Refresh()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Refresh();
            foreach (var child in transform.Cast<Transform>().ToList()) child.gameObject.Refresh();
        }

        /// <summary>
        /// Matches the whole name only; Unity's Find also reads '/' as a path between parents and
        /// children.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<(float due, Action run)> later = new List<(float, Action)>();
        bool awake, live;

        internal void Refresh()
        {
            if (live == gameObject.activeInHierarchy) return;
            live = !live;
            // Deactivation only clears the flag here, whereas Unity would call OnDisable.
            if (!live) return;
            if (!awake)
            {
                awake = true;
                starting.Add(this);
                Call("Awake");
            }
            Call("OnEnable");
        }

        void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Later(time, () => { if (live) Call(methodName); });
        }

        public static void Later(float seconds, Action run) => later.Add((Time.time + seconds, run));

        public static void Frame(float seconds)
        {
            // Time advances by the full step whatever timeScale holds, while Unity's Time.time is
            // scaled by it.
            Time.time += seconds;
            foreach (var behaviour in starting.Where(b => b.live).ToList())
            {
                starting.Remove(behaviour);
                behaviour.Call("Start");
            }
            foreach (var item in later.Where(l => l.due <= Time.time).ToList())
            {
                later.Remove(item);
                item.run();
            }
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static void OpenURL(string url) => Console.WriteLine("Opening " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    // Kept in a file in the working directory, written on each set, so that a restart remembers.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, string> Load()
        {
            return File.Exists(FileName) ? File.ReadLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        static void Set(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Load().TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteAll() => File.Delete(FileName);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the megabytes that the .NET garbage collector reports as available, whereas Unity
        /// reports the device's system memory.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!mute) Console.WriteLine("Playing " + name);
        }

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // No scene is written here: loading one clears the current scene, but for what DontDestroyOnLoad keeps.
        public static void LoadScene(string sceneName)
        {
            Debug.Log("Scene " + sceneName + " loaded");
            // The old objects go at once here, while Unity's LoadScene takes effect in the next
            // frame.
            foreach (var go in GameObject.scene.Where(g => !g.kept).ToList())
            {
                go.SetActive(false);
                GameObject.scene.Remove(go);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Toggle : MonoBehaviour
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData { public string text; }

        int selected;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => selected;
            // Any int is stored here, whereas Unity's Dropdown clamps the value to the option
            // range.
            set { if (selected != value) { selected = value; onValueChanged.Invoke(value); } }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> items) => options.AddRange(items);
    }
}
