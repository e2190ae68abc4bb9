// Stand-in for the Unity engine's player loop: simulated time in fixed frames, the lifecycle messages,
// Invoke and coroutines, the scene and prefab files (JSON) and the log that the host reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 0.05f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static string sceneToLoad;
        static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, double due, string method)> invokes = new List<(MonoBehaviour, double, string)>();
        static readonly List<(MonoBehaviour owner, double due, IEnumerator routine)> routines = new List<(MonoBehaviour, double, IEnumerator)>();
        static readonly List<string> log = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static int frame;

        /// <summary>The Photon client's hook: it dispatches the queued network events first in each frame.</summary>
        public static Action Dispatch;

        static double Time => frame * (double)FrameTime;

        /// <summary>
        /// One frame: network events, Start of new components, due Invokes, due coroutines, then the objects
        /// destroyed this frame leave and a requested scene loads.
        /// </summary>
        public static void Frame()
        {
            // Each frame advances time by a fixed 0.05 seconds and sends no Update, LateUpdate or
            // FixedUpdate. Unity sends Update to enabled behaviours every frame, and its frame
            // time varies.
            frame++;
            Run(Dispatch);
            List<Component> fresh;
            while ((fresh = Live().SelectMany(o => o.components).Where(c => !c.started).ToList()).Count > 0)
                foreach (var component in fresh.Where(c => IsLive(c.gameObject)))
                {
                    component.started = true;
                    // The value that Start returns is dropped, so the body of an IEnumerator Start
                    // never runs here, whereas Unity runs such a Start as a coroutine.
                    Send(component, "Start");
                }
            foreach (var invoke in invokes.Where(i => i.due <= Time + 1e-4).ToList())
            {
                invokes.Remove(invoke);
                Send(invoke.owner, invoke.method);
            }
            foreach (var routine in routines.Where(r => r.due <= Time + 1e-4).ToList())
            {
                routines.Remove(routine);
                Step(routine.owner, routine.routine);
            }
            RemoveDestroyed();
            if (sceneToLoad == null) return;
            string scene = sceneToLoad;
            sceneToLoad = null;
            roots.ToList().ForEach(Destroy);
            RemoveDestroyed();
            foreach (var root in Build(Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".json")))
            {
                roots.Add(root);
                Enable(root);
            }
        }

        internal static void Log(string line) => log.Add(line);

        public static string[] TakeLog()
        {
            var lines = log.ToArray();
            log.Clear();
            return lines;
        }

        /// <summary>The active objects of the scene, depth first.</summary>
        public static IEnumerable<GameObject> Live() => roots.ToList().SelectMany(r => Tree(r, true));

        /// <summary>Runs a piece of a script; an exception is logged as an error, as Unity does.</summary>
        public static void Run(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException { InnerException: { } inner }) e = inner;
                var at = new StackTrace(e).GetFrames().Select(f => f.GetMethod())
                    .FirstOrDefault(m => m?.DeclaringType != null && m.DeclaringType.Assembly != typeof(object).Assembly);
                Log($"error: {e.GetType().Name}: {e.Message}" + (at == null ? "" : $" ({at.DeclaringType.Name}.{at.Name})"));
            }
        }

        static IEnumerable<GameObject> Tree(GameObject obj, bool activeOnly)
        {
            if (activeOnly && !obj.activeSelf) return Enumerable.Empty<GameObject>();
            return new[] { obj }.Concat(obj.transform.children.ToList().SelectMany(c => Tree(c.gameObject, activeOnly)));
        }

        internal static bool IsLive(GameObject obj)
        {
            var top = obj.transform;
            while (top.parent != null) top = top.parent;
            return obj.activeInHierarchy && roots.Contains(top.gameObject);
        }

        /// <summary>Calls a message by name on the component's own type (a private one too); false if it has none.</summary>
        internal static bool Send(Component component, string method)
        {
            var info = Message(component.GetType(), method);
            if (info == null) return false;
            Run(() => info.Invoke(component, null));
            return true;
        }

        /// <summary>The parameterless method of that name on the type or a base type, private ones too; null if none.</summary>
        static MethodInfo Message(Type type, string method)
        {
            if (!methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; info == null && t != null; t = t.BaseType)
                    info = t.GetMethod(method, Members, null, Type.EmptyTypes, null);
                methods[(type, method)] = info;
            }
            return info;
        }

        internal static void Wake(Component component)
        {
            if (!component.awake)
            {
                component.awake = true;
                Send(component, "Awake");
            }
            Send(component, "OnEnable");
        }

        internal static void Enable(GameObject obj)
        {
            if (!IsLive(obj)) return;
            foreach (var o in Tree(obj, true).ToList())
                o.components.ToList().ForEach(Wake);
        }

        internal static void Disable(GameObject obj)
        {
            if (!IsLive(obj)) return;
            foreach (var o in Tree(obj, true).ToList())
                o.components.ToList().ForEach(c => Send(c, "OnDisable"));
        }

        internal static void Destroy(GameObject obj)
        {
            if (obj == null || obj.destroyed) return;
            foreach (var o in Tree(obj, false)) o.destroyed = true;
            destroyed.Add(obj);
        }

        static void RemoveDestroyed()
        {
            while (destroyed.Count > 0)
            {
                var obj = destroyed[0];
                destroyed.RemoveAt(0);
                Disable(obj);
                if (obj.transform.parent == null) roots.Remove(obj);
                else obj.transform.parent.children.Remove(obj.transform);
                foreach (var component in Tree(obj, false).SelectMany(o => o.components).Where(c => c.awake).ToList())
                    Send(component, "OnDestroy");
            }
            invokes.RemoveAll(i => i.owner.gameObject.destroyed);
            // Coroutines stop here only when their owner is destroyed; Unity also stops them when
            // the owner's GameObject is deactivated.
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, Time + delay, method));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string method)
        {
            Step(owner, (IEnumerator)Message(owner.GetType(), method).Invoke(owner, null));
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; a WaitForSeconds sets when it goes on, anything else waits a frame.</summary>
        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            Run(() => more = routine.MoveNext());
            // Any yield other than WaitForSeconds resumes one frame later here, a yielded
            // IEnumerator or Coroutine included, whereas Unity waits until a yielded coroutine has
            // finished.
            if (more) routines.Add((owner, Time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
        }

        /// <summary>Instantiate: copies the tree, pointing the copied references inside it at the copies.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(GameObject from, GameObject to)>();
            GameObject Clone(GameObject from)
            {
                var to = new GameObject(from.name, false) { activeSelf = from.activeSelf };
                to.transform.position = from.transform.position;
                to.transform.localScale = from.transform.localScale;
                map[from] = to;
                map[from.transform] = to.transform;
                pairs.Add((from, to));
                foreach (var child in from.transform.children) Clone(child.gameObject).transform.Link(to.transform);
                return to;
            }
            var copy = Clone(original);
            copy.name += "(Clone)";
            foreach (var (from, to) in pairs)
                foreach (var component in from.components.Skip(1))
                {
                    var made = (Component)Activator.CreateInstance(component.GetType(), true);
                    to.Attach(made);
                    map[component] = made;
                }
            object Remap(object value)
            {
                if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                if (!(value is Object[] array)) return value;
                var copied = (Object[])array.Clone();
                for (int i = 0; i < copied.Length; i++) copied[i] = (Object)Remap(copied[i]);
                return copied;
            }
            // Every instance field is copied here, private and non-serialized ones too. Reference
            // values other than Object and Object arrays, such as lists, end up shared with the
            // original. Unity's Instantiate clones only serialized fields and copies serialized
            // lists and classes by value.
            foreach (var (from, to) in pairs)
                for (int i = 1; i < from.components.Count; i++)
                    for (var type = from.components[i].GetType(); type != typeof(Component); type = type.BaseType)
                        foreach (var field in type.GetFields(Members))
                            field.SetValue(to.components[i], Remap(field.GetValue(from.components[i])));
            if (parent == null) roots.Add(copy);
            else copy.transform.Link(parent);
            Enable(copy);
            return copy;
        }

        internal static GameObject Prefab(string file)
        {
            if (!prefabs.TryGetValue(file, out var prefab))
                prefabs[file] = prefab = File.Exists(file) ? Build(file)[0] : null;
            return prefab;
        }

        /// <summary>
        /// Reads a prefab file (one object) or a scene file (a list of root objects) into objects outside the
        /// scene: components by simple type name, then their fields, a string naming an object of the file.
        /// </summary>
        static List<GameObject> Build(string file)
        {
            var json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            var made = new List<(GameObject obj, JsonElement json)>();
            GameObject Make(JsonElement e)
            {
                var obj = new GameObject(e.GetProperty("name").GetString(), false);
                if (e.TryGetProperty("active", out var active)) obj.activeSelf = active.GetBoolean();
                made.Add((obj, e));
                if (e.TryGetProperty("children", out var children))
                    foreach (var child in children.EnumerateArray()) Make(child).transform.Link(obj.transform);
                return obj;
            }
            var top = (json.ValueKind == JsonValueKind.Array ? json.EnumerateArray().ToList() : new List<JsonElement> { json })
                .Select(Make).ToList();
            var fields = new List<(Component component, JsonElement values)>();
            foreach (var (obj, e) in made)
                if (e.TryGetProperty("components", out var components))
                    foreach (var c in components.EnumerateObject())
                        fields.Add((obj.AddComponent(ComponentType(c.Name)), c.Value));
            object Value(JsonElement v, Type type)
            {
                if (type.IsArray)
                {
                    var items = v.EnumerateArray().ToList();
                    var array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(Value(items[i], type.GetElementType()), i);
                    return array;
                }
                if (v.ValueKind == JsonValueKind.Number) return Convert.ChangeType(v.GetDouble(), type);
                if (v.ValueKind != JsonValueKind.String) return v.GetBoolean();
                string s = v.GetString();
                if (type == typeof(string)) return s;
                if (type == typeof(AudioClip)) return new AudioClip { name = s };
                var target = made.First(m => m.obj.name == s).obj;
                return type == typeof(GameObject) ? target : target.components.FirstOrDefault(type.IsInstanceOfType);
            }
            foreach (var (component, values) in fields)
                foreach (var value in values.EnumerateObject())
                {
                    FieldInfo field = null;
                    for (var type = component.GetType(); field == null && type != null; type = type.BaseType)
                        field = type.GetField(value.Name, Members);
                    if (field != null) field.SetValue(component, Value(value.Value, field.FieldType));
                    else
                    {
                        var property = component.GetType().GetProperty(value.Name);
                        property.SetValue(component, Value(value.Value, property.PropertyType));
                    }
                }
            return top;
        }

        static Type ComponentType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies
                    .SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }
    }
}
