// Stand-in for the Unity engine: the members of UnityEngine and its UI, scene and networking parts that the
// game's scripts call, and the player loop (Engine) that the host, example/Program.cs, drives.
// The scene files are not here, so Transform.Find creates the parts that are missing and GetComponent adds
// the component that is missing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Transform Instantiate(Transform original)
        {
            return original.gameObject.Copy(null).transform;
        }

        /// <summary>
        /// Only detaches the object from the scene, at once. Unity destroys it after the current
        /// frame's updates.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.SetParent(null, false);
            Engine.roots.Remove(obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component, new()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.now + time));
        }

        // A coroutine runs through to its end at once.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        /// <summary>
        /// Only sets the flag. Unity also calls OnEnable or OnDisable on the object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = GetComponents<T>().FirstOrDefault();
            return component != null;
        }

        public T GetComponent<T>() where T : Component, new()
        {
            return TryGetComponent(out T component) ? component : AddComponent<T>();
        }

        // The path starts at a root object by its first name.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', 2);
            // Also finds inactive objects, and creates a missing root. Unity's GameObject.Find
            // returns null in both cases.
            GameObject root = Engine.roots.Find(r => r.name == parts[0]) ?? new GameObject(parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
        }

        /// <summary>
        /// A method that no component has is skipped silently, while Unity logs an error by
        /// default.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
            {
                Engine.Call(component, methodName, value);
            }
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.activeSelf = activeSelf;
            copy.transform.SetParent(parent, false);
            copy.components.AddRange(components.Where(c => !(c is Transform)).Select(c => c.Copy(copy)));
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = found.children.Find(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(found, false);
                }
                found = next;
            }
            return found;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parent != null) this.parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            this.parent = parent;
            if (parent != null) parent.children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        // Walks a copy of the children, so that they may be destroyed on the way.
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Sprite : Object { }

    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public class AudioSource : Component
    {
        public bool mute;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process and Reset clears them, unlike Unity, which
        /// stores them on disk.
        /// </summary>
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) { return values.GetValueOrDefault(key) as string ?? string.Empty; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { return values.GetValueOrDefault(key) is int value ? value : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Engine.KeyUp == key; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        /// <summary>
        /// Only sets Engine.HasQuit. Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.HasQuit = true; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the machine name, not Unity's per-device identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    // The Unity player's part, for the host: the scene's root objects, the pending Invokes and the frames.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float now;
        public static KeyCode? KeyUp;
        public static bool HasQuit;

        public static void Reset(params string[] buildScenes)
        {
            roots.Clear();
            invokes.Clear();
            now = 0f;
            KeyUp = null;
            HasQuit = false;
            PlayerPrefs.DeleteAll();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneManagement.SceneManager.Load(buildScenes, 0);
        }

        // Starts the behaviours not yet started, runs the Invokes that are due, then every Update.
        public static void Frame(float deltaTime)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Time.deltaTime = deltaTime;
            now += deltaTime;
            foreach (var due in invokes.Where(i => i.time <= now).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "Update");
            }
            KeyUp = null;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return roots.ToList().SelectMany(r => Active(r.transform)).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static IEnumerable<GameObject> Active(Transform transform)
        {
            if (!transform.gameObject.activeSelf) return Enumerable.Empty<GameObject>();
            return new[] { transform.gameObject }.Concat(transform.children.SelectMany(Active));
        }

        internal static void Call(object target, string methodName, object value = null)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }

    public class Slider : Component
    {
        float current;
        public float minValue;
        public float maxValue = 1f;
        public float value { get { return current; } set { current = Math.Max(minValue, Math.Min(maxValue, value)); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string[] scenes;
        static Scene active;

        /// <summary>
        /// Switches the active scene name at once and keeps every object. Unity loads the scene
        /// over later frames and returns an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            Load(scenes, sceneBuildIndex);
            Debug.Log("Load scene " + sceneBuildIndex + " " + active.name);
        }

        public static Scene GetActiveScene() { return active; }

        internal static void Load(string[] buildScenes, int index)
        {
            scenes = buildScenes;
            active = new Scene { name = scenes[index] };
        }
    }
}

namespace UnityEngine.Networking
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequest : IDisposable
    {
        string url;
        WWWForm form;
        public bool isNetworkError;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm form) { return new UnityWebRequest { url = uri, form = form }; }

        // Posts the form for real, and is done when it returns.
        public object SendWebRequest()
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                downloadHandler.text = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.GetBaseException().Message;
            }
            // Returns null, where Unity returns an async operation, so a coroutine yielding it
            // simply continues.
            return null;
        }

        public void Dispose() { }
    }
}

// DOTween: UI_Mystery imports the namespace and calls nothing from it.
namespace DG.Tweening { }
