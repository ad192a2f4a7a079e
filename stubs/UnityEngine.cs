// Stand-in for the Unity engine (namespace UnityEngine): only the members that the game's scripts, the
// start and the tests call, behaving as Unity does for them. No scene, renderer or device is built.
// GameLoop is not Unity's API: it is the frame loop that Unity runs by itself, here called by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer, Android }

    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return this == other as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }

        static GameObject Owner(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        /// <summary>
        /// Unlike Unity, the copy gets fresh components of the same types with no field values
        /// copied, is active even when the original is not, and only a GameObject can be passed.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name);
            foreach (var component in source.components) copy.AddComponent(component.GetType());
            return copy;
        }

        /// <summary>
        /// Given a component, this destroys its whole GameObject at the frame's end, where Unity
        /// would remove only that component.
        /// </summary>
        public static void Destroy(Object obj) { GameLoop.pending.Add(Owner(obj)); }

        public static void DontDestroyOnLoad(Object target) { Owner(target).kept = true; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            GameLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (field.FieldType == typeof(string) && field.GetValue(component) == null) field.SetValue(component, "");
            components.Add(component);
            if (active) Enable(component);
            return component;
        }

        static void Enable(Component component)
        {
            if (!component.awake) {
                component.awake = true;
                component.Send("Awake");
            }
            component.Send("OnEnable");
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            foreach (var component in components.ToList()) {
                if (value) Enable(component);
                else component.Send("OnDisable");
            }
        }

        /// <summary>
        /// The Transform is not in the component list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity.
        /// </summary>
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Matches the exact name only, where Unity's Find also accepts a path with '/'.
        /// </summary>
        public static GameObject Find(string name) { return GameLoop.objects.FirstOrDefault(o => o.active && o.name == name); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return GameLoop.objects.FirstOrDefault(o => o.active && o.tag == tag); }
    }

    public class Component : Object
    {
        internal bool awake, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        // Unity calls a script's messages by name, private ones too.
        internal void Send(string message)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(this, null);
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localScale = new Vector3(1, 1, 1), localPosition;
    }

    public class AudioSource : Component { }

    public class AudioListener : Component { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing, where Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { GameLoop.Step(new GameLoop.Routine { owner = this, body = routine }); }

        public static void print(object message) { Debug.Log(message); }
    }

    // Not Unity's API: Unity's own frame loop, which the host calls to advance game time.
    public static class GameLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;
        static float time;

        // Runs a coroutine up to its next yield: null waits for the next frame, WaitForSeconds for game time.
        internal static void Step(Routine routine)
        {
            if (!routine.body.MoveNext()) return;
            var wait = routine.body.Current as WaitForSeconds;
            routine.frame = frameCount + 1;
            routine.time = wait == null ? 0 : time + wait.seconds;
            routines.Add(routine);
        }

        // One frame: Start, Update, the coroutines that are due, then the objects destroyed during it.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            time += deltaTime;
            var behaviours = objects.Where(o => o.active).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours) behaviour.Send("Update");
            // Deactivating an object does not stop its coroutines here, though Unity stops them.
            foreach (var routine in routines.Where(r => r.frame <= frameCount && r.time <= time).ToList()) {
                routines.Remove(routine);
                if (!routine.owner.destroyed) Step(routine);
            }
            foreach (var gameObject in pending.ToList()) Remove(gameObject);
            pending.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 30); i > 0; i--) Frame(1f / 30);
        }

        // Ends the game: every object goes, those kept across loads too.
        public static void Quit()
        {
            foreach (var gameObject in objects.ToList()) Remove(gameObject);
            pending.Clear();
        }

        // Destroys an object now: OnDisable runs and its components' coroutines stop.
        internal static void Remove(GameObject gameObject)
        {
            // No OnDestroy is sent here, though Unity calls it on each destroyed script.
            if (!objects.Remove(gameObject)) return;
            foreach (var component in gameObject.components) {
                if (gameObject.active) component.Send("OnDisable");
                component.destroyed = true;
            }
            gameObject.destroyed = true;
            routines.RemoveAll(r => r.owner.destroyed);
        }

        // Not Unity's API: the service stand-ins keep their state on a kept object of their own, which
        // Quit ends with the game.
        internal static T Service<T>(ref T instance) where T : MonoBehaviour
        {
            if (!instance) {
                var gameObject = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<T>();
            }
            return instance;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class SystemInfo
    {
        static string system = Environment.OSVersion.VersionString;
        /// <summary>
        /// The setter exists only in the stub; Unity's operatingSystem is read-only.
        /// </summary>
        public static string operatingSystem { get { return system; } set { system = value; } }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here; Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
        public static string loadedLevelName { get; private set; }

        // Loads a scene by name: what DontDestroyOnLoad didn't keep is destroyed. No scene is built here.
        public static void LoadLevel(string name)
        {
            foreach (var gameObject in GameLoop.objects.Where(o => !o.kept).ToList()) GameLoop.Remove(gameObject);
            loadedLevelName = name;
        }
    }

    // PlayerPrefs, kept in a file beside the program: the first use reads it, Save writes it.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only Save writes this file, whereas Unity also saves PlayerPrefs when the application
        /// quits.
        /// </summary>
        static readonly string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, object> entries;

        static Dictionary<string, object> Entries
        {
            get {
                if (entries == null) {
                    entries = new Dictionary<string, object>();
                    if (File.Exists(file))
                        foreach (var line in File.ReadAllLines(file)) {
                            var parts = line.Split('\t');
                            entries[parts[1]] = parts[0] == "int" ? (object)int.Parse(parts[2]) : parts[2];
                        }
                }
                return entries;
            }
        }

        public static void SetString(string key, string value) { Entries[key] = value; }
        public static string GetString(string key) { object value; return Entries.TryGetValue(key, out value) && value is string ? (string)value : ""; }
        public static void SetInt(string key, int value) { Entries[key] = value; }
        public static int GetInt(string key) { object value; return Entries.TryGetValue(key, out value) && value is int ? (int)value : 0; }
        public static bool HasKey(string key) { return Entries.ContainsKey(key); }
        public static void DeleteAll() { Entries.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(file, Entries.Select(e => (e.Value is int ? "int" : "string") + "\t" + e.Key + "\t" + e.Value));
        }
    }

    // The game's prefabs, from the Resources folder beside the program: a prefab file lists its
    // components' type names, one a line.
    public static class Resources
    {
        public static Object Load(string path)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            var prefab = new GameObject(path);
            GameLoop.objects.Remove(prefab);
            prefab.active = false;
            foreach (var typeName in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
                prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.Trim())).First(t => t != null));
            return prefab;
        }

        /// <summary>
        /// Does nothing and returns nothing, where Unity unloads unused assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
    }

    // The device's local notifications: kept here, none is shown.
    public static class NotificationServices
    {
        static readonly List<LocalNotification> scheduled = new List<LocalNotification>();
        public static LocalNotification[] scheduledLocalNotifications { get { return scheduled.ToArray(); } }
        public static void ScheduleLocalNotification(LocalNotification notification) { scheduled.Add(notification); }
        public static void CancelAllLocalNotifications() { scheduled.Clear(); }
    }
}
