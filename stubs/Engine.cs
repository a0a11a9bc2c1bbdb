// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects and components, messages
// found by name, Invoke, coroutines, Instantiate, Destroy and the frame loop, with only what the
// game's scripts call. Engine holds the host's calls (Run, Reset, Prefabs, Scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }
        internal virtual bool Dead => dead;
        static bool Alive(Object o) => o is not null && !o.Dead;
        // As in Unity, a destroyed object equals null and tests false.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Only a GameObject is queued, so a component passed here is ignored in this stub, whereas
        /// Unity removes that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) { if (obj is GameObject g) Engine.destroys.Add((g, Engine.now + t)); }
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
        public static Object Instantiate(Object original) => Instantiate(original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);

        // Copies the object, its children and their components, then points every field that
        // referred to a part of the original at the copy's part.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy((GameObject)original, null, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var part in map.Values.Where(v => v is not GameObject))
                for (var t = part.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(part) is Object v && map.TryGetValue(v, out var mapped)) f.SetValue(part, mapped);
            foreach (var m in map.Values.OfType<MonoBehaviour>()) Engine.Awake(m);
            return copy;
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var c = new GameObject(g.name + (parent is null ? "(Clone)" : "")) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = c;
            c.parts.Clear();
            foreach (var p in g.parts)
            {
                var k = (Component)p.Clone();
                k.gameObject = c;
                map[p] = k;
                c.parts.Add(k);
                k.Copied(map);
            }
            c.transform.p = parent;
            c.transform.children = new List<Transform>();
            parent?.children.Add(c.transform);
            foreach (var child in g.transform.children) Copy(child.gameObject, c.transform, map);
            return c;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, keep;
        internal List<Component> parts = new();

        public GameObject(string name)
        {
            this.name = name;
            parts.Add(new Transform { gameObject = this });
            if (!Engine.Prefabs) Engine.scene.Add(this);
        }

        public Transform transform => (Transform)parts[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This only flips the flag, and no OnEnable or OnDisable is ever called here, unlike
        /// Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() where T : Component => (T)parts.FirstOrDefault(p => p is T);
        public T[] GetComponents<T>() where T : class => parts.OfType<T>().ToArray();

        // A RectTransform takes the place of the Transform, as in Unity.
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform) parts[0] = c; else parts.Add(c);
            if (Engine.scene.Contains(this)) Engine.Awake(c as MonoBehaviour);
            return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy) foreach (var p in parts.ToList()) found |= Engine.Call(p, methodName, value, out _);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name => gameObject.name;
        internal override bool Dead => gameObject.Dead;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public void BroadcastMessage(string methodName, object parameter)
        {
            foreach (var g in gameObject.Tree()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        internal virtual void Copied(Dictionary<object, object> map) { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, it = routine });
        // A method that returns no IEnumerator is just called.
        public void StartCoroutine(string methodName, object value = null)
        {
            if (Engine.Call(this, methodName, value, out var r) && r is IEnumerator e) StartCoroutine(e);
        }
        public static void print(object message) => Debug.Log(message);
    }

    // A child keeps its place relative to its parent when the parent moves or turns.
    public class Transform : Component
    {
        internal Transform p;
        internal List<Transform> children = new();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => p; set => SetParent(value); }
        public Transform root => p is null ? this : p.root;
        public void SetParent(Transform parent)
        {
            var (pos, rot) = (position, rotation);
            p?.children.Remove(this);
            p = parent;
            p?.children.Add(this);
            (position, rotation) = (pos, rot);
        }
        public Vector3 position
        {
            get => p is null ? localPosition : p.position + p.rotation * localPosition;
            set => localPosition = p is null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
        }
        public Quaternion rotation
        {
            get => p is null ? localRotation : p.rotation * localRotation;
            set => localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 InverseTransformPoint(Vector3 position) => Quaternion.Inverse(rotation) * (position - this.position);
    }

    public class RectTransform : Transform { }

    /// <summary>The frame loop and the host's calls (stand-in only).</summary>
    public static class Engine
    {
        /// <summary>Objects made while this is set are prefabs: out of the scene, they don't run.</summary>
        public static bool Prefabs;
        internal static double now;
        internal static float dt = 1 / 60f;
        static int frame;
        internal static List<GameObject> scene = new();
        internal static List<(MonoBehaviour who, string name, double due)> invokes = new();
        internal static List<(GameObject go, double due)> destroys = new();
        internal static List<Func<bool>> tweens = new();
        internal static string loading;
        static List<Routine> routines = new();
        static HashSet<MonoBehaviour> started = new();
        static HashSet<(Collider, Collider)> touching = new();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new();

        public static IEnumerable<GameObject> Scene => scene.Where(g => !g.dead);

        public static void Reset()
        {
            scene.Clear(); invokes.Clear(); destroys.Clear(); tweens.Clear(); routines.Clear(); started.Clear(); touching.Clear();
            Input.values.Clear();
            now = 0; frame = 0; loading = null; Prefabs = false;
            Application.targetFrameRate = 0;
        }

        /// <summary>Runs frames for the given seconds, at least one.</summary>
        public static void Run(float seconds)
        {
            var end = now + seconds - 1e-6;
            do Frame(); while (now < end);
        }

        static bool Due(double t) => t <= now + 1e-6;
        static bool Runs(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static void Frame()
        {
            // Every frame is a fixed step of 1/60 second, or 1/targetFrameRate, unlike Unity,
            // where deltaTime is the measured time of the last frame.
            dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            now += dt;
            frame++;
            var live = Live<Behaviour>().Where(b => b.enabled).ToList();
            var scripts = live.OfType<MonoBehaviour>().ToList();
            foreach (var m in scripts.Where(m => Runs(m) && started.Add(m)))
                if (Call(m, "Start", null, out var r) && r is IEnumerator e) m.StartCoroutine(e);
            foreach (var m in scripts.Where(Runs)) Call(m, "Update", null, out _);
            tweens.RemoveAll(t => !t());
            foreach (var i in invokes.Where(i => Due(i.due)).ToList())
            {
                invokes.Remove(i);
                if (i.who) Call(i.who, i.name, null, out _);
            }
            foreach (var c in routines.Where(c => c.frame < frame && Due(c.due)).ToList()) Step(c);
            // Physics runs once per frame, after Update and with the frame's dt, unlike Unity,
            // which steps it on its own fixed timestep before Update.
            PhysicsStep();
            foreach (var a in live.OfType<Animator>().Where(Runs)) a.Tick();
            foreach (var m in scripts.Where(Runs)) Call(m, "LateUpdate", null, out _);
            foreach (var d in destroys.Where(d => Due(d.due)).ToList())
            {
                destroys.Remove(d);
                Kill(d.go);
            }
            if (loading != null)
            {
                var name = loading;
                loading = null;
                foreach (var g in Scene.Where(g => g.transform.parent is null && !g.keep).ToList()) Kill(g);
                SceneManagement.SceneManager.sceneLoaded?.Invoke(name);
            }
        }

        static void Kill(GameObject g)
        {
            foreach (var o in g.Tree().Where(o => !o.dead).ToList())
            {
                foreach (var p in o.parts) Call(p, "OnDestroy", null, out _);
                o.dead = true;
                scene.Remove(o);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (m != null) Call(m, "Awake", null, out _);
        }

        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public double due; public int frame; }

        internal static void Step(Routine c)
        {
            routines.Remove(c);
            bool more = false;
            if (c.owner)
                try { more = c.it.MoveNext(); }
                catch (Exception e) { Debug.Log(e); }
            if (!more) return;
            // Any yield other than WaitForSeconds waits one frame here, while Unity gives
            // instructions such as WaitForEndOfFrame their own timing.
            c.due = now + ((c.it.Current as WaitForSeconds)?.seconds ?? 0);
            c.frame = frame;
            routines.Add(c);
        }

        /// <summary>
        /// Calls the method of that name, private ones too: the one whose parameter takes the
        /// value, else one that takes none. Errors are logged, as Unity's console does.
        /// </summary>
        internal static bool Call(object target, string name, object value, out object result)
        {
            result = null;
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var all))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
                methods[(type, name)] = all = list.ToArray();
            }
            var method = all.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) return false;
            try { result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
            return true;
        }

        // The components of type T on active objects in the scene.
        internal static IEnumerable<T> Live<T>() => Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.parts).OfType<T>();

        // Colliders are spheres: overlaps give trigger messages where either is a trigger, and
        // OnCollisionEnter where neither is and one has a Rigidbody, whose velocity moves it.
        static void PhysicsStep()
        {
            // Velocity is applied as it stands, with no gravity or drag, whereas a Unity Rigidbody
            // falls under gravity by default.
            foreach (var b in Live<Rigidbody>())
                b.transform.position += b.velocity * dt;
            var cols = Live<Collider>().ToList();
            var overlaps = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, b) = (cols[i], cols[j]);
                    if (a.transform.root == b.transform.root || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    overlaps.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (touching.Contains((a, b))) { if (trigger) Both(a, b, "OnTriggerStay"); }
                    else if (trigger) Both(a, b, "OnTriggerEnter");
                    else if (Body(a) || Body(b))
                    {
                        // Only OnCollisionEnter is sent, and only when a pair first overlaps;
                        // Unity also sends OnCollisionStay and OnCollisionExit.
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject }, SendMessageOptions.DontRequireReceiver);
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                }
            foreach (var (a, b) in touching.Except(overlaps))
                if (a && b && (a.isTrigger || b.isTrigger)) Both(a, b, "OnTriggerExit");
            touching = overlaps;
        }

        static bool Body(Collider c) => c.transform.root.GetComponent<Rigidbody>();

        static void Both(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
