// A plain stand-in for the Unity engine, so that the game's scripts build and run without it.
// Only the members the scripts call, and those the host (example/) needs; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// There is no equality overload here, so a destroyed object's reference still compares unequal
    /// to null. In Unity, destroyed objects compare equal to null.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed, awoken, started;

        public static GameObject Instantiate(GameObject original, Transform parent = null) { return Engine.Clone(original, parent); }
        public static void Destroy(Object obj, float t = 0) { Engine.timers.Add((obj, Engine.now + t)); }
        public static void DestroyImmediate(Object obj) { Engine.Kill(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        internal bool asset, keep;
        internal List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable message is sent here, unlike Unity; activating an object
            // only wakes its scripts.
            activeSelf = value;
            Engine.Wake(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            void Collect(GameObject go)
            {
                if (!go.activeInHierarchy) return;
                found.AddRange(go.components.OfType<T>());
                foreach (Transform child in go.transform.children)
                    Collect(child.gameObject);
            }
            Collect(gameObject);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here; Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }

        public void StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parent.children.IndexOf(this); }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Quaternion rotation
        {
            get { return new Quaternion { angle = localRotation.angle + (parent == null ? 0 : parent.rotation.angle) }; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parent == null) return localPosition;
                Vector3 s = parent.lossyScale;
                return parent.position + Turn(new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z), parent.rotation.angle);
            }
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, d = Turn(value - parent.position, -parent.rotation.angle);
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Vector3 up { get { return Turn(new Vector3(0, 1, 0), rotation.angle); } }
        public void Rotate(Vector3 eulers) { localRotation.angle += eulers.z; }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
    }

    // Only a turn about z: the game is 2D.
    public struct Quaternion
    {
        internal float angle;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow { get { return new Color(1, 1, 0, 1); } }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, fixedDeltaTime = 0.02f;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width, sleepTimeout;
    }

    public static class Application
    {
        public static string version;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Input
    {
        // The phone's tilt, set by the host.
        public static Vector3 acceleration;
    }

    // What the editor's scene view would show: each cube as { center, size }, each line as { from, to }.
    public static class Gizmos
    {
        public static Color color;
        public static List<Vector3[]> drawn = new List<Vector3[]>();
        public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add(new[] { center, size }); }
        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(new[] { from, to }); }
    }

    // Kept in a plain text file, a "key<TAB>value" line each, whose path the host sets; in memory only when none is set.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static void Use(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
                foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split('\t')))
                    values[line[0]] = int.Parse(line[1]);
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Every SetInt rewrites the whole file right away. Unity writes PlayerPrefs to disk on
            // PlayerPrefs.Save or when the application quits. Only ints are stored here.
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        // What the host registers under each path.
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out Object o) ? o as T : null; }
    }

    // A blank placeholder: only its name.
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Plays nothing, unlike Unity's AudioSource, which plays the clip.
        /// </summary>
        public void Play() { }
    }

    public class SpriteRenderer : Component
    {
        public Color color;
        public Sprite sprite;
        public int sortingOrder;
        public Vector2 size;
    }

    public class SpriteMask : Component
    {
        public int frontSortingOrder, backSortingOrder;
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
    }

    /// <summary>
    /// Only stores parameter values, which the Get methods read back. No states or animations run,
    /// unlike Unity's Animator.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public float GetFloat(string name) { return values.TryGetValue(name, out float value) ? value : 0; }
        public int GetInteger(string name) { return (int)GetFloat(name); }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; this.inWeight = inWeight; this.outWeight = outWeight;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int MoveKey(int index, Keyframe key) { keys[index] = key; return index; }
    }

    public class TrailRenderer : Component
    {
        public AnimationCurve widthCurve;
        public Color startColor;
        /// <summary>
        /// Does nothing, since this stub keeps no trail points to clear.
        /// </summary>
        public void Clear() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    // A box: the object's world position, size lossyScale (times size for a BoxCollider2D); turns are ignored.
    public class Collider2D : Behaviour
    {
        // Rays pass through triggers, as with the project's "queries hit triggers" off.
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class PolygonCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Holds only the hit point, which stays (0, 0) when nothing is hit. Unity's RaycastHit2D
        /// also gives the collider and converts to false on a miss.
        /// </summary>
        public Vector2 point;
    }

    public static class Physics2D
    {
        // The nearest box that the ray enters within distance, leaving out boxes that hold its origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D hit = new RaycastHit2D();
            direction = direction * (1 / direction.magnitude);
            foreach (Collider2D c in Engine.Colliders())
            {
                if (c.isTrigger) continue;
                Vector2 d = origin - (Vector2)c.transform.position, half = Engine.Size(c) * 0.5f;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                void Slab(float o, float dir, float h)
                {
                    float t1 = (-h - o) / dir, t2 = (h - o) / dir;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                Slab(d.x, direction.x, half.x);
                Slab(d.y, direction.y, half.y);
                if (near > 0 && near <= far && near <= distance)
                {
                    distance = near;
                    hit.point = (Vector3)origin + (Vector3)(direction * near);
                }
            }
            return hit;
        }
    }

    public class RectOffset
    {
        public int left, right;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // Loaded at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { Engine.load = sceneBuildIndex; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
    }
}
