// A plain stand-in for the Unity engine (UnityEngine), the host of BRICK BREAKER, which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !IsNull(obj);
        public override bool Equals(object other) => other is Object obj && this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// A plain stored vector here; in Unity forward is computed from the rotation, and setting
        /// it rotates the transform.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    public static class Engine
    {
        public static Action<string> sceneBuilder;

        public static void Frame(params KeyCode[] held)
        {
            Input.held = held;
            foreach (var behaviour in Live())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (var behaviour in Live())
            {
                behaviour.Send("Update");
            }
            Input.held = new KeyCode[0];
        }

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.all.ToList().Where(g => g && g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>());

        internal static void Unload()
        {
            foreach (var gameObject in GameObject.all)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            GameObject.all.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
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

        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => FormattableString.Invariant($"({x:F4}, {y:F4}, {z:F4})");
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero => new Vector2();
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the actual screen size.
        /// </summary>
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first Camera regardless of tag or active state; Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.all.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            var origin = transform.position;
            return new Vector3(origin.x + (position.x - 0.5f) * width, origin.y + (position.y - 0.5f) * height, origin.z + position.z);
        }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Collider : Component
    {
        public Vector3 size;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// Colliders are treated as boxes aligned to the axes around their transform position,
        /// ignoring rotation and layers. An origin inside a box hits it at distance 0, whereas
        /// Unity does not report a collider the ray starts in.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (var collider in GameObject.all.Where(g => g.activeSelf).Select(g => g.GetComponent<Collider>()).Where(c => c != null))
            {
                float near = 0, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float low = collider.transform.position[i] - collider.size[i] / 2, high = low + collider.size[i];
                    if (direction[i] == 0)
                    {
                        far = origin[i] < low || origin[i] > high ? -1 : far;
                        continue;
                    }
                    float t1 = (low - origin[i]) / direction[i], t2 = (high - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hitInfo = new RaycastHit { collider = collider, point = origin + direction * near };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values vanish when the process ends; Unity writes them to
        /// persistent storage.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound " + clip.name);
            // Stays true until Stop; in Unity isPlaying turns false once the clip finishes.
            isPlaying = true;
        }

        public void Stop()
        {
            Debug.Log("sound stopped");
            isPlaying = false;
        }
    }

    public class Canvas : Component
    {
        public int sortingOrder;
    }

    public class Animator : Component
    {
        public void Play(string stateName) => Debug.Log(gameObject.name + " plays " + stateName);
    }

    public enum RuntimePlatform
    {
        Android
    }

    public static class Application
    {
        public static event Action quitting;
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static void OpenURL(string url) => Debug.Log("open " + url);

        public static void Quit()
        {
            Debug.Log("quit");
            quitting?.Invoke();
        }
    }

    public enum KeyCode
    {
        Escape,
        Menu,
        Home
    }

    public static class Input
    {
        internal static KeyCode[] held = new KeyCode[0];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => held.Any(k => k.ToString().ToLowerInvariant() == name);
    }

    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        /// <summary>
        /// Only records the call and returns this object when it is a T, otherwise default; nothing
        /// reaches Java, unlike in Unity.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            return this is T self ? self : default;
        }

        public void Call(string methodName, params object[] args) => Debug.Log(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        public override string ToString() => className + " { " + string.Join("; ", calls) + " }";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) =>
            (T)(typeof(T) == typeof(string) ? (object)(className + "." + fieldName) : new AndroidJavaObject(className + "." + fieldName));
    }
}
