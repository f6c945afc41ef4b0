// Stand-in for the Unity engine, not Unity's code: objects, components, transforms and the player loop
// that the host steps, written from what the aim trainer's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>
        /// The copy keeps the original's name, unlike Unity, which appends (Clone). Its Awake also
        /// waits for the next PlayerLoop.Step, whereas Unity runs it inside Instantiate.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObjectOf(original).Copy(map);
            copy.isPrefab = false;
            foreach (var component in map.Values.OfType<Component>()) {
                Relink(component, map);
            }
            copy.transform.parentTransform = null;
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            T copy = Instantiate(original);
            Transform transform = GameObjectOf(copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        static GameObject GameObjectOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        // Points every reference into the copied hierarchy at the copy; events start without listeners
        static void Relink(Component component, Dictionary<Object, Object> map) {
            for (var type = component.GetType(); type != typeof(Object); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = field.GetValue(component);
                    if (value is Object o && map.TryGetValue(o, out Object copy)) {
                        field.SetValue(component, copy);
                    } else if (value is Events.UnityEventBase) {
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }

        /// <summary>
        /// Only a GameObject passes the cast, unlike Unity, which can also destroy just a
        /// component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => PlayerLoop.destroyQueue.Add(((GameObject)obj, Time.now + t));

        public static T[] FindObjectsOfType<T>() where T : class =>
            PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        // Set by the host on a template (Unity's prefab): only its copies run
        public bool isPrefab;

        public GameObject(string name, params Type[] types) {
            this.name = name;
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) {
                AddComponent(type);
            }
            PlayerLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake waits for the next PlayerLoop.Step, unlike Unity, which calls it inside
        /// AddComponent on an active object.
        /// </summary>
        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which skips them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal GameObject Copy(Dictionary<Object, Object> map) {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            copy.components.Clear();
            foreach (var component in components) {
                Component clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.children = transform.children.Select(c => c.gameObject.Copy(map).transform).ToList();
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// Every field is copied, and lists and arrays are shared by reference, unlike Unity's
        /// Instantiate, which copies only serialized fields and gives the copy its own.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Run(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            PlayerLoop.invokes.Add(new PlayerLoop.Invoke { owner = this, method = methodName, next = Time.now + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object {
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform p, bool worldPositionStays = true) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // World scale is not kept, unlike Unity, which also adjusts localScale.
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position {
            get => parent is null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set {
                if (parent is null) {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position), scale = parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time {
        /// <summary>
        /// Every frame lasts 0.02 seconds here, unlike Unity, where this value is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        internal static int frameCount;
        internal static double now => frameCount / 50.0;
    }

    // What Unity does between frames, stepped by the host one frame at a time
    public static class PlayerLoop {
        internal class Invoke {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resume;
        }

        const double Epsilon = 1e-6;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject target, double time)> destroyQueue = new List<(GameObject, double)>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Step() {
            Time.frameCount++;
            for (bool pending = true; pending;) {
                pending = false;
                foreach (var b in Behaviours().Where(b => Live(b) && !b.awoken)) {
                    b.awoken = pending = true;
                    Send(b, "Awake");
                }
                foreach (var b in Behaviours().Where(b => Live(b) && b.enabled && b.awoken && !b.started)) {
                    b.started = pending = true;
                    Send(b, "Start");
                }
            }
            // Only Awake, Start, Update and invoked methods are sent; FixedUpdate, LateUpdate and
            // Unity's other messages never run.
            foreach (var b in Behaviours()) {
                if (Live(b) && b.enabled && b.started) {
                    Send(b, "Update");
                }
            }
            foreach (var routine in routines.ToList()) {
                if (routine.owner is object && !Live(routine.owner)) {
                    routines.Remove(routine);
                } else if (Time.now >= routine.resume - Epsilon && !Advance(routine)) {
                    routines.Remove(routine);
                }
            }
            foreach (var invoke in invokes.ToList()) {
                if (invokes.Contains(invoke) && Time.now >= invoke.next - Epsilon) {
                    invoke.next += invoke.rate;
                    Send(invoke.owner, invoke.method);
                }
            }
            foreach (var entry in destroyQueue.ToList().Where(d => Time.now >= d.time - Epsilon)) {
                destroyQueue.Remove(entry);
                Kill(entry.target);
            }
            Input.EndFrame();
        }

        // Unloads the scene: every object goes, with what it had scheduled
        public static void Clear() {
            foreach (var g in objects.ToList()) {
                Kill(g);
            }
            destroyQueue.Clear();
            invokes.Clear();
            routines.Clear();
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body) {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine) {
            if (!routine.body.MoveNext()) {
                return false;
            }
            routine.resume = Time.now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime / 2);
            return true;
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static void Send(MonoBehaviour b, string message) {
            if (b.destroyed) {
                return;
            }
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method)) {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[(b.GetType(), message)] = method;
            }
            // An exception stops the whole step, unlike Unity, which logs it and goes on with the
            // frame.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Kill(GameObject g) {
            if (g.destroyed) {
                return;
            }
            foreach (Transform child in g.transform) {
                Kill(child.gameObject);
            }
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.parentTransform?.children.Remove(g.transform);
            objects.Remove(g);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class CreateAssetMenuAttribute : Attribute {
        public string fileName;
        public string menuName;
        public int order;
    }
}
