// Stand-in for the Unity engine, which is not rebuilt here: only the members that the game's scripts
// call, box colliders, no gravity and no rendering, and a small frame loop (Engine) that a host drives
// as Unity's player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class Object
    {
        internal bool destroyed;

        /// <summary>Clones the original's object with its components, and returns the clone's T.</summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            GameObject source = original.gameObject, copy = new GameObject { active = false, tag = source.tag };
            copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            foreach (Component c in copy.components)
            {
                c.gameObject = copy;
                c.awoken = c.started = false;
            }
            copy.SetActive(source.active);
            return (T)copy.components[source.components.IndexOf(original)];
        }

        /// <summary>Takes the object out of play at once: it gets no further calls.</summary>
        public static void Destroy(Object obj)
        {
            // Unity waits until after the current Update loop to finish destroying an object; this
            // stub removes it from play immediately.
            obj.destroyed = true;
            Engine.objects.Remove(obj as GameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Component => Engine.All<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject()
        {
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => GetComponent<Transform>();
        public bool activeSelf => active;

        public void SetActive(bool value)
        {
            active = value;
            components.ToList().ForEach(Engine.Awake);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        internal bool Live => !destroyed && !gameObject.destroyed && gameObject.active;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    /// <summary>A box: its centre offset and size are scaled by the object's localScale.</summary>
    public class Collider : Component
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        Vector3 Centre => Vector3.Scale(center, transform.localScale) + transform.position;
        Vector3 Size => Vector3.Scale(size, transform.localScale);

        internal bool Overlaps(Collider o)
        {
            Vector3 a = Centre, b = o.Centre, sizes = Size + o.Size;
            return Near(a.x - b.x, sizes.x) && Near(a.y - b.y, sizes.y) && Near(a.z - b.z, sizes.z);
        }

        static bool Near(float distance, float sizes) => Math.Abs(distance) * 2 < sizes;
    }

    /// <summary>Kept in a small text file in the working folder, so that a second start remembers them.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Load();
            all[key] = value;
            // Every SetInt rewrites the file at once. Unity keeps the values in memory until Save
            // or quit.
            File.WriteAllLines(FileName, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>Excludes max.</summary>
        public static int Range(int min, int max) => source.Next(min, max);

        /// <summary>Includes max.</summary>
        public static float Range(float min, float max) => (float)(min + (max - min) * (source.Next(int.MaxValue) / (double)(int.MaxValue - 1)));
    }

    /// <summary>The finger: set by the host before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool held;
        internal static bool heldLastFrame;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !heldLastFrame;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values here; Unity reads the real screen size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The frame loop, as in Unity: Awake when a component's object is first active; Start once, before
    /// that component's first Update; FixedUpdate at fixed steps, each followed by the Rigidbodies' moves
    /// and their OnTriggerEnter; Update once a frame; then the due Invokes.
    /// </summary>
    public static class Engine
    {
        const float FixedStep = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static double time;
        static double fixedTime;

        /// <summary>A fresh, empty world, as loading a scene gives.</summary>
        public static void NewWorld()
        {
            objects.Clear();
            invokes.Clear();
            touching.Clear();
            time = fixedTime = 0;
            Input.held = Input.heldLastFrame = false;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            for (fixedTime += deltaTime; fixedTime >= FixedStep; fixedTime -= FixedStep)
            {
                // During these FixedUpdate calls, Time.deltaTime keeps the frame's value of 1/60.
                // Unity returns the fixed step there instead.
                All<MonoBehaviour>().ForEach(b => Send(b, "FixedUpdate"));
                Physics();
            }
            All<MonoBehaviour>().ForEach(b => Send(b, "Update"));
            time += deltaTime;
            foreach (var i in invokes.Where(i => i.at <= time).ToList())
            {
                invokes.Remove(i);
                Send(i.target, i.method);
            }
            Input.heldLastFrame = Input.held;
        }

        static void Physics()
        {
            List<Rigidbody> bodies = All<Rigidbody>();
            List<Collider> colliders = All<Collider>();
            foreach (Rigidbody body in bodies)
            {
                body.transform.position += body.velocity * FixedStep;
            }
            foreach (Rigidbody body in bodies)
            {
                foreach (Collider own in body.gameObject.components.OfType<Collider>())
                {
                    foreach (Collider other in colliders.Where(c => c.gameObject != body.gameObject))
                    {
                        if (!own.Live || !other.Live || !own.Overlaps(other))
                        {
                            touching.Remove((own, other));
                        }
                        else if (touching.Add((own, other)))
                        {
                            // Only the scripts on the moving body get OnTriggerEnter. Unity also
                            // sends it to the other collider's object.
                            body.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnTriggerEnter", other));
                        }
                    }
                }
            }
        }

        internal static List<T> All<T>() where T : Component =>
            objects.ToList().SelectMany(o => o.components.OfType<T>()).Where(c => c.Live).ToList();

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour && !c.awoken && c.Live)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
        }

        /// <summary>The scripts' lifecycle methods are private, so they are called by name.</summary>
        static void Send(Component c, string method, params object[] args)
        {
            if (c.Live)
            {
                c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}
