// Stand-in for the rest of the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement), not Unity itself: maths, time, input, logging, web requests,
// physics queries, the Animator, assets as plain named objects, and UI components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 up => new(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        Quaternion(N.Quaternion q) => this.q = q;
        public static Quaternion identity => new(N.Quaternion.Identity);
        // Turns about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public Vector3 eulerAngles
        {
            get
            {
                float x = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                float y = MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                static float Deg(float r) => (r * Mathf.Rad2Deg + 360) % 360;
                return new Vector3(Deg(x), Deg(y), Deg(z));
            }
        }
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler(-MathF.Asin(f.y) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
        internal static Quaternion Inverse(Quaternion a) => new(N.Quaternion.Inverse(a.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), a.q);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.dt;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Writes the two points to standard output and ignores the colour, whereas Unity draws the
        /// line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => Console.WriteLine($"DrawLine {start} -> {end}");
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
    }

    public static class Application
    {
        public static int targetFrameRate;
        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); Engine.loading = name; }
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the browser or in the app that handles
        /// it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Resources
    {
        /// <summary>Registered by the host.</summary>
        public static Dictionary<string, Object> entries = new();
        public static Object Load(string path) => entries.GetValueOrDefault(path);
    }

    public static class Input
    {
        internal static Dictionary<string, float> values = new();
        /// <summary>The host's pad: sets an axis, or a button (not 0: held).</summary>
        public static void Set(string name, float value) => values[name] = value;
        /// <summary>
        /// A name the host never set reads as 0 here, whereas Unity throws an ArgumentException for
        /// an axis or button that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => values.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => GetAxisRaw(buttonName) != 0;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A real HTTP GET (the environment's http_proxy applies); reading it waits for the answer.
    public class WWW
    {
        readonly string url;
        readonly Task<byte[]> answer;
        public WWW(string url)
        {
            this.url = url;
            answer = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }.GetByteArrayAsync(url);
        }
        bool Ok { get { try { answer.Wait(); } catch (AggregateException) { } return answer.IsCompletedSuccessfully; } }
        public string error => Ok ? null : answer.Exception.InnerException.Message;
        public string text => Ok ? Encoding.UTF8.GetString(answer.Result) : "";
        /// <summary>
        /// Holds no image: the texture is empty and named after the URL, whereas Unity decodes the
        /// downloaded bytes into it.
        /// </summary>
        public Texture2D texture => Ok ? new Texture2D { name = url } : null;
    }

    public struct RaycastHit { public Collider collider; }

    public static class Physics
    {
        // The colliders that the sphere touches as it moves from origin along direction.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            var way = direction.normalized * maxDistance;
            return Engine.Live<Collider>().Where(c =>
            {
                var to = c.transform.position - origin;
                float t = Math.Clamp((to.x * way.x + to.y * way.y + to.z * way.z) / Math.Max(1e-6f, maxDistance * maxDistance), 0, 1);
                return Vector3.Distance(c.transform.position, origin + way * t) < radius + c.radius;
            }).Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }

    /// <summary>Colliders are spheres here.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component { public Vector3 velocity; }
    public class Renderer : Component { public Material material; }
    public class MeshRenderer : Renderer { }
    /// <summary>
    /// Logs the source's name instead of playing a clip.
    /// </summary>
    public class AudioSource : Behaviour { public void Play() => Debug.Log("Sound " + name); }

    public class Material : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }
    public class ScriptableObject : Object { }
    public class Gradient { }
    public class AnimationCurve { }
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>
    /// Named states given by the host, each with its behaviours and a length (0: it stays); a state
    /// that has run its length returns to the first one.
    /// </summary>
    public class Animator : Behaviour
    {
        public class State { public string name; public float length; public List<StateMachineBehaviour> behaviours = new(); }
        public List<State> states = new();
        readonly Dictionary<string, float> floats = new();
        State current;
        float timeIn;
        bool entered;

        /// <summary>
        /// Values are only stored; nothing here reads them, so unlike Unity's parameters they drive
        /// no transitions.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;

        public void Play(string stateName)
        {
            current?.behaviours.ForEach(b => b.OnStateExit(this, default, 0));
            // A name missing from states throws here, whereas Unity logs a warning and leaves the
            // state as it is.
            current = states.First(s => s.name == stateName);
            timeIn = 0;
            current.behaviours.ForEach(b => b.OnStateEnter(this, default, 0));
        }

        internal void Tick()
        {
            if (!entered)
            {
                entered = true;
                foreach (var b in states.SelectMany(s => s.behaviours)) b.OnStateMachineEnter(this, 0);
                if (current == null) Play(states[0].name);
            }
            current.behaviours.ForEach(b => b.OnStateUpdate(this, default, 0));
            timeIn += Engine.dt;
            if (current.length > 0 && timeIn >= current.length) Play(states[0].name);
        }

        // A copy gets its own behaviours, which cache their Basic_anim.
        internal override void Copied(Dictionary<object, object> map)
        {
            states = states.Select(s => new State { name = s.name, length = s.length, behaviours = s.behaviours.Select(b => (StateMachineBehaviour)(map[b] = b.Clone())).ToList() }).ToList();
            (current, entered) = (null, false);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; public Font font; }
    public class Image : Behaviour { }
    public class RawImage : Behaviour { public Texture texture; }
    public class Slider : Behaviour
    {
        float v;
        public float maxValue = 1;
        /// <summary>
        /// The lower bound is fixed at 0, whereas Unity clamps to minValue, which can be changed.
        /// </summary>
        public float value { get => v; set => v = Math.Clamp(value, 0, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Raised by Application.LoadLevel once the old scene is dropped: the host builds the new one.</summary>
        public static Action<string> sceneLoaded;
    }
}
