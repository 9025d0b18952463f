// Stand-in for the Unity engine (UnityEngine and the namespaces the scripts import). Unity does not
// run here and is not rebuilt: this holds the members the game's scripts call, done plainly, and
// the frame loop, scenes and input that the player (player/) drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // The frame loop that the engine runs and the host drives: one frame is 1/60 s.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static int sceneIndex;
        public static bool quit;
        internal static Dictionary<int, Action> scenes;
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int nextLevel = -1;
        internal static int frameCount;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static bool building;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Func<bool> ready;
        }

        // Resets the engine's state and loads scene 0 from the host's scene builders.
        public static void Start(Dictionary<int, Action> builders)
        {
            scenes = builders;
            loads.Clear();
            nextLevel = -1;
            quit = false;
            Time.timeScale = 1;
            Time.time = 0;
            AudioListener.pause = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Load(0);
        }

        static void Load(int index)
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            contacts.Clear();
            EventSystem.current = new EventSystem();
            sceneIndex = index;
            building = true;
            scenes[index]();
            building = false;
            Sync();
        }

        internal static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

        internal static IEnumerable<Collider> Colliders() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>());

        // Awake once and OnEnable each time that a behaviour comes on.
        internal static void Sync()
        {
            if (building)
            {
                return;
            }
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy && !behaviour.awoke)
                {
                    behaviour.awoke = true;
                    behaviour.Send("Awake");
                }
                bool on = behaviour.enabled && behaviour.gameObject.activeInHierarchy;
                if (on != behaviour.live)
                {
                    behaviour.live = on;
                    if (on)
                    {
                        behaviour.Send("OnEnable");
                    }
                }
            }
        }

        // Runs a coroutine to its next yield and keeps it until what it waits for is over.
        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            Guard(() =>
            {
                if (!routine.body.MoveNext())
                {
                    return;
                }
                int frame = frameCount;
                float until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                var load = routine.body.Current as AsyncOperation;
                routine.ready = load != null ? () => load.isDone : () => frameCount > frame && Time.time >= until;
                routines.Add(routine);
            });
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        public static void Frame()
        {
            frameCount++;
            Sync();
            foreach (var behaviour in Behaviours().Where(b => b.live && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.live))
            {
                behaviour.Send("Update");
            }
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            foreach (var routine in routines.ToList().Where(r => routines.Contains(r) && r.ready()))
            {
                Step(routine);
            }
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                call.owner.Send(call.method);
            }
            PhysicsStep();
            Time.time += Time.deltaTime;
            foreach (var load in loads.ToList())
            {
                load.progress = Math.Min(0.9f, load.progress + 0.02f);
                if (load.progress >= 0.9f && load.allowSceneActivation)
                {
                    loads.Remove(load);
                    Load(load.scene);
                    load.progress = 1;
                    load.isDone = true;
                }
            }
            if (nextLevel >= 0)
            {
                int level = nextLevel;
                nextLevel = -1;
                Load(level);
            }
            Input.mouseUp = false;
            Input.keyDown = null;
        }

        // Sends OnTriggerEnter or OnCollisionEnter to both objects of each pair whose boxes begin to overlap.
        static void PhysicsStep()
        {
            var colliders = Colliders().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].Overlaps(colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in touching.Except(contacts).ToList())
            {
                // Enter messages fire for any overlapping pair here. Unity needs a Rigidbody on
                // one of the two, and it also sends Stay and Exit messages, which this stub never
                // sends.
                if (a.isTrigger || b.isTrigger)
                {
                    a.Message("OnTriggerEnter", b);
                    b.Message("OnTriggerEnter", a);
                }
                else
                {
                    a.Message("OnCollisionEnter", new Collision());
                    b.Message("OnCollisionEnter", new Collision());
                }
            }
            contacts = touching;
        }

        // As the engine does, a script's exception is printed and the frame goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException t ? t.InnerException : e;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public class Object
    {
        public string name;
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Sync();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Sync();
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : Component
        {
            // Components on inactive children are returned too, unlike Unity's
            // GetComponentInChildren(), which by default skips inactive objects.
            return GetComponent<T>() ?? Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public string name => gameObject.name;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children are searched, by plain name. Unity's lookup also accepts
        /// slash-separated paths through deeper children.
        /// </summary>
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                Engine.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoke, live, started;

        // The engine calls a script's messages by name, private ones included.
        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Engine.Guard(() =>
                {
                    if (method.Invoke(this, args) is IEnumerator routine)
                    {
                        StartCoroutine(routine);
                    }
                });
            }
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time;

        /// <summary>
        /// Every frame lasts exactly 1/60 s scaled by timeScale, unlike Unity, which measures the
        /// real frame time.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        // For the host: the prefs kept in that file, or none when it is null.
        public static void Load(string path)
        {
            values.Clear();
            file = path;
            if (path != null && File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var part = line.Split('\t');
                    values[part[1]] = part[0] == "int" ? int.Parse(part[2]) : part[2];
                }
            }
        }

        public static IEnumerable<string> All => values.Select(p => p.Key + " = " + p.Value);

        public static string GetString(string key) => values.TryGetValue(key, out var value) && value is string text ? text : "";

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);

        public static void SetInt(string key, int value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => (p.Value is int ? "int\t" : "string\t") + p.Key + "\t" + p.Value));
            }
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector3 position;
    }

    // The host sets what is pressed; the engine clears it after the frame.
    public static class Input
    {
        /// <summary>
        /// The touches array stays empty here, and GetMouseButtonUp answers only for button 0.
        /// Unity reports real touches and all mouse buttons.
        /// </summary>
        public static Touch[] touches = new Touch[0];
        public static bool mouseUp;
        public static Vector3 mousePosition;
        public static KeyCode? keyDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Mathf
    {
        public static float SmoothStep(float from, float to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            t = t * t * (3 - 2 * t);
            return from + (to - from) * t;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // A camera that looks along +z: a screen point (x, y) is the ray from the camera moved by x and y.
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + new Vector3(position.x, position.y, 0), new Vector3(0, 0, 1));
    }

    // A box collider: its box is the position plus or minus half the scale.
    public class Collider : Component
    {
        public bool isTrigger;

        Vector3 min => transform.position - transform.localScale * 0.5f;

        Vector3 max => transform.position + transform.localScale * 0.5f;

        internal bool Overlaps(Collider other) => Enumerable.Range(0, 3).All(i => min[i] <= other.max[i] && other.min[i] <= max[i]);

        internal float Distance(Vector3 point)
        {
            return (float)Math.Sqrt(Enumerable.Range(0, 3).Sum(i => Math.Pow(Math.Max(0, Math.Max(min[i] - point[i], point[i] - max[i])), 2)));
        }

        // Where the ray enters the box, or -1 when it misses it.
        internal float Hit(Ray ray)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (ray.direction[i] == 0)
                {
                    far = ray.origin[i] < min[i] || ray.origin[i] > max[i] ? -1 : far;
                    continue;
                }
                float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }

        internal void Message(string message, object argument)
        {
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                behaviour.Send(message, argument);
            }
        }
    }

    public class Collision
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Pushes away from the point lowered by upwardsModifier, less with distance, not at all past the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            float distance = (transform.position - explosionPosition).magnitude;
            var away = transform.position - (explosionPosition - new Vector3(0, upwardsModifier, 0));
            if (distance <= explosionRadius && away.magnitude > 0)
            {
                // The push is added straight to velocity with no mass. Unity applies a force that
                // the body's mass scales.
                velocity = velocity + away * (explosionForce * (1 - distance / explosionRadius) / away.magnitude);
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            var hit = Engine.Colliders().Select(c => (collider: c, at: c.Hit(ray))).Where(h => h.at >= 0).OrderBy(h => h.at).FirstOrDefault();
            hitInfo = new RaycastHit { transform = hit.collider?.transform };
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.Colliders().Where(c => c.Distance(position) <= radius).ToArray();
    }

    // Audio is a device and is not rebuilt: nothing plays.
    public class AudioSource : Behaviour
    {
        public bool mute;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Sprite : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    // The assets that the project ships under src/Resources, copied beside the build.
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only animator controller files count here. Any other asset path gives null, unlike
            // Unity, which loads any asset type from Resources.
            bool shipped = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".controller"));
            return shipped ? new RuntimeAnimatorController { name = path } : null;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability;
        /// <summary>
        /// This value is fixed here, while Unity reads it from the player settings.
        /// </summary>
        public static string bundleIdentifier = "com.example.game";

        // There is no browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static void Quit()
        {
            if (!Engine.quit)
            {
                Engine.quit = true;
                Engine.Behaviours().ForEach(b => b.Send("OnApplicationQuit"));
            }
        }

        public static void LoadLevel(int index) => Engine.nextLevel = index;
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // There is no real loading: progress grows by 0.02 per frame up to 0.9, so activation
            // comes after roughly 45 frames.
            var load = new AsyncOperation { scene = sceneBuildIndex };
            Engine.loads.Add(load);
            return load;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// This agent has no members, so nothing moves an object that carries it, unlike Unity's
    /// NavMeshAgent.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
    }
}
