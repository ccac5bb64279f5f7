// Stand-in for the Unity engine (UnityEngine): a plain scene of objects run frame by frame, with messages, coroutines and box physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        public static implicit operator bool(Object o) {
            return o != null;
        }

        /// <summary>
        /// Only the original's own components are copied, each by MemberwiseClone so reference
        /// fields stay shared, and no children are copied. Unity clones the whole hierarchy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            foreach (Component c in source.components.Where(c => !(c is Transform))) {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(false);
            clone.SetActive(source.activeSelf);
            return clone;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted, whereas Unity throws for a tag that is not defined.
        /// </summary>
        public string tag;
        public Transform transform;
        public bool activeSelf { get; private set; }

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        internal bool live { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.live); } }

        internal MonoBehaviour[] Behaviours() {
            return components.OfType<MonoBehaviour>().ToArray();
        }

        internal void Wake() {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken)) {
                b.awoken = true;
                b.Call("Awake");
            }
        }

        /// <summary>
        /// Awake and OnEnable wait until the object is next activated or the scene reloads. Unity
        /// runs them inside AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return (T)components.Find(c => c is T);
        }

        public static GameObject Find(string name) {
            return Host.objects.Find(g => g.live && g.name == name);
        }

        public bool CompareTag(string tag) {
            return this.tag == tag;
        }

        /// <summary>
        /// OnEnable and OnDisable go only to this object's own behaviours, whatever the parents'
        /// state. Unity also sends them to children and only where the object is active in the
        /// hierarchy.
        /// </summary>
        public void SetActive(bool value) {
            if (value == activeSelf)
                return;
            activeSelf = value;
            if (value)
                Wake();
            else
                Host.routines.RemoveAll(r => r.owner.gameObject == this);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken))
                b.Call(value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// A missing receiver is skipped silently, and methods match by name and argument count
        /// only. Unity's default logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string method, object value = null) {
            foreach (MonoBehaviour b in Behaviours())
                b.Call(method, value);
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag) {
            return gameObject.CompareTag(tag);
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        internal void Call(string method, object value = null) {
            object[] args = value == null ? new object[0] : new[] { value };
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
                m.Invoke(this, args);
        }

        public void StartCoroutine(IEnumerator routine) {
            Host.Start(new Routine { owner = this, steps = routine });
        }

        public void StartCoroutine(string method) {
            IEnumerator steps = (IEnumerator)GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
            Host.Start(new Routine { owner = this, name = method, steps = steps });
        }

        public void StopCoroutine(string method) {
            Host.routines.RemoveAll(r => r.owner == this && r.name == method);
        }

        public void StopAllCoroutines() {
            Host.routines.RemoveAll(r => r.owner == this);
        }

        public void Invoke(string method, float time) {
            Host.invokes.Add(new Routine { owner = this, name = method, at = Time.time + time });
        }
    }

    public class Transform : Component {
        Vector3 place;
        Transform holder;
        readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Changing rotation neither moves nor turns children, whereas in Unity children follow it.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position {
            get { return place; }
            set {
                foreach (Transform child in children)
                    child.position += value - place;
                place = value;
            }
        }

        public Transform parent {
            get { return holder; }
            set {
                holder?.children.Remove(this);
                holder = value;
                value?.children.Add(this);
            }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(float x, float y, float z) {
            position += rotation * new Vector3(x, y, z);
        }

        public void LookAt(Transform target) {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        public Transform FindChild(string name) {
            return children.Find(c => c.gameObject.name == name);
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
        /// <summary>
        /// A zero vector gives NaN components here, whereas Unity returns the zero vector.
        /// </summary>
        public Vector3 normalized { get { return this / magnitude; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public override string ToString() {
            return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion LookRotation(Vector3 forward) {
            double yaw = Math.Atan2(forward.x, forward.z) / 2;
            double pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
            float sy = (float)Math.Sin(yaw), cy = (float)Math.Cos(yaw), sp = (float)Math.Sin(pitch), cp = (float)Math.Cos(pitch);
            return new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
        }

        /// <summary>
        /// Blends linearly and renormalizes, with t unclamped. Unity's Slerp follows the arc and
        /// clamps t to 0..1.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
            float k = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t, j = 1 - t;
            Quaternion q = new Quaternion(a.x * j + b.x * k, a.y * j + b.y * k, a.z * j + b.z * k, a.w * j + b.w * k);
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Cross(u, v);
            return v + q.w * t + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)Math.PI / 180;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component {
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// Empty body: no torque is applied, unlike Unity.
        /// </summary>
        public void AddTorque(float x, float y, float z, ForceMode mode) {
        }

        /// <summary>
        /// Only gravity moves the body, and entering a solid box stops it dead. Trigger and
        /// collision messages go to the moving body alone, whereas Unity also sends them to the
        /// other collider's object.
        /// </summary>
        internal void Fall() {
            List<Collider> before = Host.CollidersAt(transform.position);
            if (before.Any(c => !c.isTrigger))
                return;
            velocity += Physics.gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            foreach (Collider c in Host.CollidersAt(transform.position).Except(before)) {
                if (c.isTrigger) {
                    gameObject.SendMessage("OnTriggerEnter", c);
                }
                else {
                    velocity = Vector3.zero;
                    gameObject.SendMessage("OnCollisionEnter", new Collision { collider = c });
                }
            }
        }
    }

    public class Collider : Component {
        public bool isTrigger;
        public Vector3 size;

        internal bool Contains(Vector3 point) {
            Vector3 d = point - transform.position;
            return Mathf.Abs(d.x) <= size.x / 2 && Mathf.Abs(d.y) <= size.y / 2 && Mathf.Abs(d.z) <= size.z / 2;
        }
    }

    public class Collision {
        public Collider collider;
    }

    public class Animator : Component {
        public readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        public static int StringToHash(string name) {
            return name.GetHashCode();
        }

        public void SetBool(string name, bool value) {
            parameters[StringToHash(name)] = value;
        }

        /// <summary>
        /// The flag stays true, whereas Unity clears a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(int id) {
            parameters[id] = true;
        }
    }

    public class Animation : Component {
    }

    public class TextMesh : Component {
        public string text;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when a non-looping clip ends.
        /// </summary>
        public void Play() {
            isPlaying = true;
            Console.WriteLine("Sound: " + clip.name);
        }

        public void Stop() {
            isPlaying = false;
            Console.WriteLine("Sound stops: " + clip.name);
        }
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values are held in memory only, whereas Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static string GetString(string key) {
            object value;
            return prefs.TryGetValue(key, out value) ? value as string ?? "" : "";
        }

        public static int GetInt(string key) {
            object value;
            return prefs.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static void SetString(string key, string value) {
            prefs[key] = value;
        }
    }

    public static class Time {
        public static float time, deltaTime, timeScale = 1;
    }

    public enum KeyCode { Escape }

    public struct Touch {
        public Vector2 position;
    }

    public static class Input {
        /// <summary>
        /// The index is ignored and Host.touch is returned even with no touch down. Unity throws
        /// for an index at or beyond touchCount.
        /// </summary>
        public static Touch GetTouch(int index) {
            return new Touch { position = Host.touch };
        }

        public static bool GetKey(KeyCode key) {
            return Host.keys.Contains(key);
        }
    }

    public static class Screen {
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application {
        public static RuntimePlatform platform { get; set; }

        /// <summary>
        /// Both overloads ignore which level is requested and rebuild the single scene at once,
        /// inside the caller. Unity loads the requested level only after the current frame.
        /// </summary>
        public static void LoadLevel(int index) {
            Host.Reload();
        }

        public static void LoadLevel(string name) {
            Host.Reload();
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public static class SystemInfo {
        public static bool supportsVibration { get; set; }
    }

    public static class Handheld {
        public static void Vibrate() {
            Console.WriteLine("The device vibrates");
        }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    class Routine {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator steps;
        public float at;
        public int frame;
    }

    // The host's side of the engine: loads the one scene, runs frames and holds the touch and keys.
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
        static Action scene;
        static int frame, loads;

        public static Vector2 touch;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void Load(Action build) {
            scene = build;
            Reload();
        }

        internal static void Reload() {
            Each(b => { if (b.awoken) b.Call("OnDisable"); });
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            loads++;
            scene();
            GameObject[] loaded = objects.Where(g => g.live).ToArray();
            foreach (GameObject g in loaded)
                g.Wake();
            foreach (GameObject g in loaded)
                g.SendMessage("OnEnable");
        }

        public static void Send(string method, object value = null) {
            int load = loads;
            foreach (GameObject g in objects.ToArray())
                if (load == loads && g.live)
                    g.SendMessage(method, value);
        }

        public static void Wait(float seconds) {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
                Frame();
        }

        public static void Frame() {
            frame++;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            foreach (Rigidbody body in objects.ToArray().Where(g => g.live).Select(g => g.GetComponent<Rigidbody>()))
                if (body && !body.isKinematic)
                    body.Fall();
            Each(b => { if (!b.started) { b.started = true; b.Call("Start"); } });
            Each(b => { if (b.started) b.Call("Update"); });
            foreach (Routine r in invokes.ToArray().Where(r => Time.time >= r.at))
                if (invokes.Remove(r))
                    r.owner.Call(r.name);
            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && Time.time >= r.at && !Step(r))
                    routines.Remove(r);
            Each(b => { if (b.started) b.Call("LateUpdate"); });
        }

        internal static void Start(Routine r) {
            if (Step(r))
                routines.Add(r);
        }

        static bool Step(Routine r) {
            r.frame = frame;
            if (!r.steps.MoveNext())
                return false;
            WaitForSeconds wait = r.steps.Current as WaitForSeconds;
            r.at = wait == null ? 0 : Time.time + wait.seconds;
            return true;
        }

        static void Each(Action<MonoBehaviour> act) {
            foreach (GameObject g in objects.ToArray())
                foreach (MonoBehaviour b in g.Behaviours())
                    if (g.live)
                        act(b);
        }

        internal static List<Collider> CollidersAt(Vector3 point) {
            return objects.Where(g => g.live).Select(g => g.GetComponent<Collider>()).Where(c => c && c.Contains(point)).ToList();
        }
    }
}
