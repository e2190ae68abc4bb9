// Stand-in for UnityEngine: the objects, components and helpers that the game's scripts call.
// The engine's own work (frames, lifecycle messages, scene and prefab files, the log) is in Engine.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Casting to GameObject means a component passed as the original throws
            // InvalidCastException in this stub, whereas Unity copies that component's whole
            // object and returns the copied component.
            GameObject copy = Engine.Copy((GameObject)(Object)original, parent);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here; a component passed in stays attached, unlike
            // Unity, which removes it from its object.
            if (obj is GameObject gameObject) Engine.Destroy(gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.Live().SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, destroyed;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            if (inScene) Engine.roots.Add(this);
        }

        public Transform transform { get; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            if (!value) Engine.Disable(this);
            activeSelf = value;
            if (value) Engine.Enable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (Engine.IsLive(this)) Engine.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(o => o.name == name);

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var component in components.ToArray()) received |= Engine.Send(component, methodName);
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored, and a null parent throws in Link, unlike Unity, where a
        /// null parent makes the object a root.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parent == null) Engine.roots.Remove(gameObject);
            else this.parent.children.Remove(this);
            Link(parent);
        }

        internal void Link(Transform parent)
        {
            this.parent = parent;
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Log("sound: " + clip?.name);
        }

        // Unity stops a source whose object is deactivated.
        void OnDisable() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => Engine.Log("sound: " + clip?.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("log: " + message);

        public static void LogError(object message) => Engine.Log("error: " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub, whereas Unity gives true when running on a phone or tablet.
        /// </summary>
        public static bool isMobilePlatform => false;
    }

    public static class Resources
    {
        /// <summary>
        /// A GameObject comes from Resources/path.json, a Sprite named path exists where Resources/path.png
        /// does; anything else, or a missing file, gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(GameObject)) return (T)(Object)Engine.Prefab(file + ".json");
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return (T)(Object)new Sprite { name = path };
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
