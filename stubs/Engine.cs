// A plain stand-in for the Unity engine's player loop: scenes, messages, coroutines and a box-only physics step,
// so that the game's scripts run without Unity. The host (example/) registers the scenes and runs the frames. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The builder of each scene, by build index.
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        // Every object in the loaded scenes, in the order they were made.
        public static List<GameObject> objects = new List<GameObject>();

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator steps;
            internal float at;
        }

        internal static int activeScene = -1, load = -1;
        internal static float now;
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object obj, float at)> timers = new List<(Object, float)>();
        internal static List<Action> later = new List<Action>();
        static bool building;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Makes go and its children a prefab asset: in no scene, no messages, what Instantiate copies.
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            // In this stub each frame lasts exactly fixedDeltaTime times timeScale, and
            // FixedUpdate runs once per frame, or not at all while timeScale is 0. In Unity,
            // deltaTime follows real frame time and FixedUpdate may run zero or several times per
            // frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            now += Time.deltaTime;
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action action in due)
                action();
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                    if (m.awoken && !m.started && m.enabled && !m.destroyed && go.activeInHierarchy)
                    {
                        m.started = true;
                        Call(m, "Start");
                    }
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Step();
            }
            Broadcast("Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (now >= r.at && routines.Remove(r))
                    Resume(r);
            foreach ((Object obj, float at) timer in timers.ToArray())
                if (now >= timer.at && timers.Remove(timer))
                    Kill(timer.obj);
            if (load >= 0)
                Load();
        }

        // Sends a message by name to the scripts of go, as the engine or the editor would.
        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                if (m.started && m.enabled && !m.destroyed && go.activeInHierarchy)
                    Call(m, message, args);
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToArray())
                Send(go, message);
        }

        static void Call(MonoBehaviour m, string message, params object[] args)
        {
            if (!methods.TryGetValue((m.GetType(), message), out MethodInfo method))
                methods[(m.GetType(), message)] = method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        static void Load()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keep)
                    Kill(go);
            activeScene = load;
            load = -1;
            building = true;
            scenes[activeScene]();
            building = false;
            foreach (GameObject go in objects.ToArray())
                Wake(go);
        }

        // Awake, once, for the scripts of go and its children once they are complete and active.
        internal static void Wake(GameObject go)
        {
            if (building || go.asset || !go.activeInHierarchy) return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                if (!m.awoken && !m.destroyed)
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static void Resume(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            r.at = now + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        internal static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)obj;
            go.transform.SetParent(null);
            objects.Remove(go);
            foreach (Component part in go.components)
                part.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                Kill(child.gameObject);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = f.GetValue(pair.Key);
                            // Every instance field is copied, private ones included. Unity's
                            // Instantiate carries over only serialized fields.
                            f.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                        }
            Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            foreach (Component c in original.components)
                if (!(c is Transform))
                {
                    Component part = (Component)Activator.CreateInstance(c.GetType());
                    part.gameObject = go;
                    go.components.Add(part);
                    map[c] = part;
                }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        // Moves each Rigidbody2D, then sends the trigger messages of the boxes that overlap.
        static void Step()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && go.activeInHierarchy)
                    go.transform.position += (Vector3)(body.velocity * (Time.fixedDeltaTime * Time.timeScale));
            }
            List<Collider2D> all = Colliders();
            HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Every overlapping pair where either side has a Rigidbody2D gets trigger
                    // messages, whether or not isTrigger is set. Unity sends trigger messages only
                    // when one collider is a trigger, and collision messages otherwise.
                    if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b))
                        current.Add((a, b));
                }
            foreach ((Collider2D, Collider2D) pair in touching)
                if (!current.Contains(pair))
                    Pair(pair, "OnTriggerExit2D");
            foreach ((Collider2D, Collider2D) pair in current)
            {
                if (!touching.Contains(pair))
                    Pair(pair, "OnTriggerEnter2D");
                Pair(pair, "OnTriggerStay2D");
            }
            touching = current;
        }

        static void Pair((Collider2D a, Collider2D b) pair, string message)
        {
            Send(pair.a.gameObject, message, pair.b);
            Send(pair.b.gameObject, message, pair.a);
        }

        internal static List<Collider2D> Colliders()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        internal static Vector2 Size(Collider2D c)
        {
            Vector2 scale = c.transform.lossyScale;
            return c is BoxCollider2D box ? scale * box.size : scale;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = a.transform.position - b.transform.position, sa = Size(a), sb = Size(b);
            return Math.Abs(d.x) < (sa.x + sb.x) / 2 && Math.Abs(d.y) < (sa.y + sb.y) / 2;
        }
    }
}
