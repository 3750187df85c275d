// Stand-in for the UnityEngine game engine, which no registry serves: a plain single-threaded frame
// loop over scenes of GameObjects, with the members that src/ calls and a few (host) ones that the
// example host needs to build scenes and prefabs and run frames. Not a renderer, not a physics engine:
// colliders only report overlapping bounds, and the scripts move the bodies themselves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool dead;
        static bool Gone(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public static Object Instantiate(Object o) => Engine.Wake(Engine.Copy((GameObject)o));
        public static Object Instantiate(Object o, Vector3 p, Quaternion r)
        {
            var c = Engine.Copy((GameObject)o);
            c.transform.position = p;
            c.transform.rotation = r;
            return Engine.Wake(c);
        }
        /// <summary>
        /// Only a GameObject can be destroyed here, as a component passed in throws
        /// InvalidCastException, whereas Unity's Destroy also removes a single component.
        /// </summary>
        public static void Destroy(Object o, float t = 0) => Engine.doomed.Add(((GameObject)o, Engine.now + t));
        public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.comps.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool self = true;
        internal List<Component> comps = new();
        public Transform transform { get; }
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objs.Add(this);
        }
        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
        internal Component Add(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            comps.Add(c);
            return c;
        }
        public bool activeSelf => self;
        public bool active { get => self; set => SetActive(value); }
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Switching off sends no OnDisable here; Unity sends OnDisable to each enabled script
        /// leaving the active hierarchy.
        /// </summary>
        public void SetActive(bool on)
        {
            bool was = activeInHierarchy;
            self = on;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched too here; Unity's GetComponentInChildren() without
        /// includeInactive looks only at active objects.
        /// </summary>
        public T GetComponentInChildren<T>() => transform.All().SelectMany(t => t.gameObject.comps.OfType<T>()).FirstOrDefault();
        /// <summary>
        /// An unknown tag gives an empty array here, while Unity throws for a tag not defined in
        /// its tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        public void Invoke(string method, float time) => InvokeRepeating(method, time, 0);
        public void InvokeRepeating(string method, float time, float repeat) =>
            Engine.invokes.Add(new Engine.Timer { b = this, m = method, at = Engine.now + time, repeat = repeat });
        public void StartCoroutine(IEnumerator routine)
        {
            var c = new Engine.Timer { b = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion rotation;
        internal Transform parent;
        internal List<Transform> kids = new();
        public Vector3 position
        {
            // Position adds the parents' local positions only; unlike Unity, parent rotation and
            // scale are ignored, and rotation is not combined with the parent's.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public Vector3 right
        {
            get => rotation * new Vector3(1, 0);
            set => rotation = new Quaternion(Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }
        public int childCount => kids.Count;
        public Transform GetChild(int i) => kids[i];
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            parent?.kids.Remove(this);
            parent = p;
            p?.kids.Add(this);
            if (worldPositionStays) position = world;
        }
        internal IEnumerable<Transform> All() => kids.SelectMany(k => k.All()).Prepend(this);
    }

    // (host) The scene list in build order, the loop that plays frames, and what it keeps between them.
    public static class Engine
    {
        public static List<(string name, Action build)> scenes = new();
        internal static List<GameObject> objs = new();
        internal static List<Timer> invokes = new(), coroutines = new();
        internal static List<(GameObject g, double at)> doomed = new();
        internal static double now;
        internal static int level, load = -1;
        static Dictionary<(Type, string), MethodInfo> methods = new();

        internal class Timer { public MonoBehaviour b; public string m; public double at; public float repeat; public IEnumerator routine; }

        internal static List<GameObject> Live() => objs.Where(g => g.activeInHierarchy).ToList();
        static List<MonoBehaviour> Scripts() => Live().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
        static bool On(MonoBehaviour b) => b.enabled && !b.dead && b.gameObject.activeInHierarchy;

        // Messages are found by name, private ones too; as in the engine, a script's exception is logged.
        internal static void Call(MonoBehaviour b, string m, params object[] args)
        {
            var key = (b.GetType(), m);
            if (!methods.TryGetValue(key, out var mi))
                methods[key] = mi = key.Item1.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { mi?.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        internal static GameObject Wake(GameObject g)
        {
            foreach (var t in g.transform.All().ToList())
                foreach (var b in t.gameObject.comps.OfType<MonoBehaviour>().ToList())
                {
                    if (!t.gameObject.activeInHierarchy) break;
                    if (!b.awake) { b.awake = true; Call(b, "Awake"); }
                    if (b.enabled) Call(b, "OnEnable");
                }
            return g;
        }

        // Copies the hierarchy and its components' public and [SerializeField] fields; a field that
        // points into the copied hierarchy points into the copy.
        internal static GameObject Copy(GameObject o)
        {
            var map = new Dictionary<Object, Object>();
            GameObject Clone(Transform t, Transform parent)
            {
                var g = new GameObject(t.gameObject.name) { tag = t.gameObject.tag, self = t.gameObject.self };
                map[t.gameObject] = g;
                foreach (var c in t.gameObject.comps) map[c] = c is Transform ? g.transform : g.Add(c.GetType());
                g.transform.SetParent(parent, false);
                foreach (var k in t.kids) Clone(k, g.transform);
                return g;
            }
            var root = Clone(o.transform, null);
            foreach (var (from, to) in map.Where(p => p.Key is Component))
                foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        var v = f.GetValue(from);
                        // An array or list field is copied by reference, so the copy shares it;
                        // Unity's Instantiate gives the clone its own serialized arrays and lists.
                        f.SetValue(to, v is Object x && map.TryGetValue(x, out var y) ? y : v);
                    }
            return root;
        }

        static void Kill(GameObject g)
        {
            g.dead = true;
            g.comps.ForEach(c => c.dead = true);
        }

        public static void Load(int i)
        {
            objs.ForEach(Kill);
            objs.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
            level = i;
            load = -1;
            scenes[i].build();
            foreach (var g in objs.Where(g => g.transform.parent == null).ToList()) Wake(g);
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Frame();
        }

        static void Frame()
        {
            now += Time.deltaTime;
            foreach (var b in Scripts())
                if (!b.started && b.awake && On(b)) { b.started = true; Call(b, "Start"); }
            // Triggers are tested once per frame for any two enabled overlapping colliders, as
            // OnTriggerStay2D only; Unity tests them in its fixed physics step, needs a
            // Rigidbody2D and a trigger collider, and also sends Enter and Exit.
            var cs = Live().SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if (Overlap(cs[i], cs[j])) { Touch(cs[i], cs[j]); Touch(cs[j], cs[i]); }
            foreach (var b in Scripts()) if (b.started && On(b)) Call(b, "Update");
            foreach (var t in invokes.Where(t => t.at <= now).ToList())
            {
                if (t.repeat > 0 && !t.b.dead) t.at += t.repeat; else invokes.Remove(t);
                if (!t.b.dead) Call(t.b, t.m);
            }
            foreach (var c in coroutines.Where(c => c.at <= now).ToList()) Step(c);
            foreach (var b in Scripts()) if (b.started && On(b)) Call(b, "LateUpdate");
            foreach (var d in doomed.Where(d => d.at <= now).ToList())
            {
                doomed.Remove(d);
                d.g.transform.All().ToList().ForEach(t => { Kill(t.gameObject); objs.Remove(t.gameObject); });
                d.g.transform.SetParent(null, false);
            }
            if (load >= 0) Load(load);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position, s = (a.bounds.size + b.bounds.size) / 2;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y;
        }

        static void Touch(Collider2D a, Collider2D other)
        {
            foreach (var b in a.gameObject.comps.OfType<MonoBehaviour>().ToList())
                if (a.gameObject.activeInHierarchy) Call(b, "OnTriggerStay2D", other);
        }

        internal static void Step(Timer c)
        {
            // A coroutine ends here once its script is disabled; in Unity disabling the script
            // leaves its coroutines running until the object is deactivated or destroyed.
            if (!On(c.b) || !c.routine.MoveNext()) coroutines.Remove(c);
            else c.at = now + (c.routine.Current is WaitForSeconds w ? w.seconds : 1e-6);
        }
    }

    public record WaitForSeconds(float seconds);

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => ((Vector3)(a - b)).magnitude;
        public static Vector2 MoveTowards(Vector2 a, Vector2 b, float step) => Vector3.MoveTowards(a, b, step);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 down => new(0, -1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public override string ToString() => $"({x}, {y}, {z})";
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator /(Vector3 a, float k) => new(a.x / k, a.y / k, a.z / k);
        public static Vector3 MoveTowards(Vector3 a, Vector3 b, float step)
        {
            var d = b - a;
            return d.magnitude <= step ? b : a + d / d.magnitude * step;
        }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
    }

    // The game only turns about z, so a rotation is its angle about z, in degrees.
    public record struct Quaternion(float angle)
    {
        public static Quaternion identity => default;
        public static Quaternion Euler(Vector3 e) => new(e.z);
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
            new(a.angle + (((b.angle - a.angle) % 360 + 540) % 360 - 180) * Mathf.Clamp(t, 0, 1));
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = q.angle / Mathf.Rad2Deg, c = MathF.Cos(r), s = MathF.Sin(r);
            return new(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random r = new();
        public static void InitState(int seed) => r = new(seed);
        public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
        public static int Range(int min, int max) => r.Next(min, max);
        public static float RandomRange(float min, float max) => Range(min, max);
        public static int RandomRange(int min, int max) => Range(min, max);
        public static Vector2 insideUnitCircle => new Quaternion(Range(0f, 360f)) * new Vector3(MathF.Sqrt(Range(0f, 1f)), 0);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new(1, 1, 1, 1);
        public static Color yellow => new(1, 0.92f, 0.016f, 1);
    }

    public record struct Ray(Vector3 origin);
    public record struct Bounds(Vector3 size);

    public class Camera : Behaviour
    {
        public const float width = 800, height = 480, pixelsPerUnit = 40;
        /// <summary>
        /// Any camera on an active object is main here; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
        public Ray ScreenPointToRay(Vector3 p) =>
            new(transform.position + new Vector3((p.x - width / 2) / pixelsPerUnit, (p.y - height / 2) / pixelsPerUnit));
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step here, so each frame is exactly 1/60 s; Unity measures deltaTime from real
        /// frame time.
        /// </summary>
        public static float deltaTime = 1 / 60f, fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        public static HashSet<string> held = new();
        public static Vector3 mousePosition = new(Camera.width / 2, Camera.height / 2);
        /// <summary>
        /// Any name counts as a button here; Unity's Input.GetButton throws an ArgumentException
        /// for a name not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string name) => held.Contains(name);
    }

    public static class AudioListener { public static float volume = 1; }

    public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.json";
        static Dictionary<string, string> d;
        static Dictionary<string, string> D => d ??= File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
        static void Set(string key, string value)
        {
            D[key] = value;
            // Every set writes the file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllText(path, JsonSerializer.Serialize(d));
        }
        public static int GetInt(string key, int otherwise = 0) => D.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : otherwise;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key) => D.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteAll()
        {
            d = new();
            File.Delete(path);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXEditor, IPhonePlayer, Android }

    public static class Application
    {
        public static bool isMobilePlatform;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Console.WriteLine("open URL " + url);
        public static void LoadLevel(int i) => Engine.load = i;
        /// <summary>
        /// An unknown name gives index -1, which Frame takes as no load pending, so nothing
        /// happens; Unity logs an error instead.
        /// </summary>
        public static void LoadLevel(string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
        public static void LoadLevelAsync(string name) => LoadLevel(name);
        public static int loadedLevel => Engine.level;
        public static string loadedLevelName => Engine.scenes[Engine.level].name;
    }

    public static class Resources
    {
        static Dictionary<string, Object> prefabs = new();

        // (host) Registers a prefab under its name and takes it out of the scene.
        public static void Add(GameObject prefab)
        {
            prefabs[prefab.name] = prefab;
            foreach (var t in prefab.transform.All()) Engine.objs.Remove(t.gameObject);
        }

        // Otherwise an asset: Resources/<name>.json beside the program, "m_Script" naming its class.
        public static Object Load(string name)
        {
            if (prefabs.TryGetValue(name, out var prefab)) return prefab;
            // A missing asset throws FileNotFoundException here, while Unity's Resources.Load
            // returns null.
            var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json"))).RootElement;
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(json.GetProperty("m_Script").GetString())).First(t => t != null);
            var asset = (Object)Activator.CreateInstance(type);
            foreach (var p in json.EnumerateObject())
                if (type.GetField(p.Name) is FieldInfo f) f.SetValue(asset, p.Value.Deserialize(f.FieldType));
            return asset;
        }
    }

    public class ScriptableObject : Object { }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    public class SerializeField : Attribute { }
    public class Sprite : Object { }
    public class SpriteRenderer : Behaviour { public Sprite sprite; }
    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new(1, 1);
        public Bounds bounds => new(new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y));
    }
    public class BoxCollider2D : Collider2D { }
    public class CapsuleCollider2D : Collider2D { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; public Color color = Color.white; }
    /// <summary>
    /// The value is not clamped and no listener is called here; Unity's Slider keeps value between
    /// minValue and maxValue, 0 to 1 by default.
    /// </summary>
    public class Slider : Behaviour { public float value; }
    public class InputField : Behaviour { public string text = ""; }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour { public int sortingOrder; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(string name) => Application.LoadLevel(name); }
}
