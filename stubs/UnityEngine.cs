// Stand-in for the Unity engine (UnityEngine): a plain scene, a frame loop and only the types and
// members that the game's scripts and the host call. No physics and no rendering: the host
// (example/) builds the scene, runs the frames and delivers what physics would (SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    // A rotation kept as its Euler angles.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        public string name;

        // A copy of the original's name and tag at that place.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unity copies every component and child, but this copy gets only its own Transform.
            // An original that is not a GameObject throws at the cast.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = ((GameObject)original).tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Removal happens at once here, while Unity destroys at the end of the current frame.
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                    Destroy(child.gameObject);
                gameObject.alive = false;
                Engine.objects.Remove(gameObject);
            }
        }

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool alive = true;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => alive && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable as a script is added. Here nothing runs until Start in
            // the next Engine.Frame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the method of that name on every script of an active object, private ones too.
        public void SendMessage(string methodName, object value)
        {
            // A message that no script answers is skipped silently here, while Unity by default
            // logs an error for a message with no receiver.
            if (activeInHierarchy)
                foreach (Component component in components.ToArray())
                    Engine.Call(component, methodName, value);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Positions follow the parent's; rotations and scales do not.
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Each angle kept in 0..360.
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation.eulerAngles = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z));
        }

        static float Angle(float degrees) => (degrees % 360 + 360) % 360;

        public Vector3 forward
        {
            get
            {
                double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)), yaw = Math.Atan2(d.x, d.z);
            eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
    }

    public class Animation : Component
    {
        string playing;
        /// <summary>
        /// The name counts as playing until the next Play. In Unity a clip stops when it ends, and
        /// Play returns a bool.
        /// </summary>
        public void Play(string animation) => playing = animation;
        public bool IsPlaying(string animation) => playing == animation;
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Collider : Component { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour { }

    public class AudioListener : Behaviour { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    // Kept in memory; an unset key reads 0 or "".
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T unset) => prefs.TryGetValue(key, out object value) && value is T t ? t : unset;
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Application
    {
        // The build order, set by the host.
        public static string[] levels = new string[0];
        public static int loadedLevel;
        // The scene that a script asked for; the host builds it.
        public static string levelAsked;
        public static string loadedLevelName => levels[loadedLevel];
        public static void LoadLevel(int index) => LoadLevel(levels[index]);
        /// <summary>
        /// Only records the name; Unity would load the scene.
        /// </summary>
        public static void LoadLevel(string name) => levelAsked = name;
        /// <summary>
        /// Prints the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Opening " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("The device vibrates");
    }

    // The engine's side that the host drives: the scene's objects and the frame loop.
    public static class Engine
    {
        public const float FrameLength = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double clock;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
        }

        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
        }

        // Frames of a fixed length for that many seconds of unscaled time.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameLength); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = FrameLength * Time.timeScale;
            clock += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                if (Running(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in Behaviours())
                if (Running(behaviour))
                    Call(behaviour, "Update");
            foreach (Routine routine in routines.ToArray())
                if (!Alive(routine.owner))
                    routines.Remove(routine);
                else if (clock >= routine.until - 1e-6)
                    Step(routine);
            foreach (MonoBehaviour behaviour in Behaviours())
                if (Running(behaviour))
                    Call(behaviour, "LateUpdate");
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        static bool Alive(Component c) => c.gameObject.activeInHierarchy && c.gameObject.components.Contains(c);
        static bool Running(MonoBehaviour behaviour) => behaviour.enabled && Alive(behaviour);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        // Runs a coroutine to its next yield; a WaitForSeconds resumes it after that much scaled time.
        static void Step(Routine routine)
        {
            bool more = false;
            try { more = routine.body.MoveNext(); }
            catch (Exception e) { Console.WriteLine(e); }
            if (more)
                routine.until = clock + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            else
                routines.Remove(routine);
        }

        // An exception thrown by a script is printed and the game goes on.
        internal static void Call(Component target, string name, params object[] args)
        {
            (Type, string) key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }
}
