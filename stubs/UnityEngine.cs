// A plain stand-in for the Unity engine, written from what src/ calls. It draws nothing and has no
// colliders; Engine.Frame runs one frame in Unity's order and Engine.DrawGizmos the editor's gizmo pass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// A zero vector gives NaN components in this stub, whereas Unity's normalized returns the
        /// zero vector.
        /// </summary>
        public Vector3 normalized => this * (1 / Distance(this, new()));
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public class Object
    {
        /// <summary>
        /// A component keeps its own name here, null unless set, whereas in Unity a component's
        /// name is its GameObject's name.
        /// </summary>
        public string name;

        // Copies the object and its children, then points each copied field that named an original at its copy.
        public static GameObject Instantiate(GameObject original)
        {
            List<GameObject> tree = new() { original };
            for (int i = 0; i < tree.Count; i++)
                tree.AddRange(Engine.objects.Where(o => o.transform.parent == tree[i].transform));
            Dictionary<object, object> copies = new();
            foreach (GameObject member in tree)
            {
                GameObject copy = (GameObject)(copies[member] = member.MemberwiseClone());
                copy.components = member.components.Select(component => (Component)(copies[component] = component.MemberwiseClone())).ToList();
                Engine.objects.Add(copy);
            }
            foreach (Component copy in copies.Values.OfType<Component>())
                foreach (FieldInfo field in copy.GetType().GetFields(Engine.Members))
                    if (field.GetValue(copy) is Object named && copies.TryGetValue(named, out object copied))
                        field.SetValue(copy, copied);
            GameObject clone = (GameObject)copies[original];
            clone.name += "(Clone)";
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        public Transform transform => (Transform)components[0];
        public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.objects.Add(this); }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() { T component = new() { gameObject = this }; components.Add(component); return component; }
    }

    // Positions are world positions: nothing here moves a parent's children with it.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new(1, 1, 1);
        internal Transform parent;
        public Transform GetChild(int index) => Engine.objects.Select(o => o.transform).Where(t => t.parent == this).ElementAt(index);
        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        /// <summary>
        /// The position is set at once here, whereas Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Animator : Component
    {
        public readonly HashSet<string> triggers = new();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Canvas : Component { }

    public static class Time
    {
        /// <summary>
        /// Both values are fixed at 0.02 in this stub, whereas Unity's deltaTime changes from frame
        /// to frame.
        /// </summary>
        public const float deltaTime = 0.02f, fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        internal static bool tap;
        public static bool GetMouseButtonDown(int button) => button == 0 && tap;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => !File.Exists(path) ? new()
            : File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));

        public static int GetInt(string key) => Load().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Load();
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) => Console.WriteLine($"wire cube at {center} size {size}");
    }

    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<GameObject> objects = new();
        internal static readonly HashSet<MonoBehaviour> started = new();
        internal static bool inFrame;

        public static void Frame(bool tap)
        {
            inFrame = true;
            // Add is false for a behaviour already started, so each is started once.
            List<MonoBehaviour> fresh = Behaviours().Where(started.Add).ToList();
            Send(fresh, "Awake");
            Send(fresh, "Start");
            List<MonoBehaviour> behaviours = Behaviours();
            Send(behaviours, "FixedUpdate");
            foreach (Rigidbody body in objects.SelectMany(o => o.components.OfType<Rigidbody>()).Where(body => !body.isKinematic))
            {
                body.velocity.y -= 9.81f * Time.fixedDeltaTime;
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            Input.tap = tap;
            Send(behaviours, "Update");
            Input.tap = inFrame = false;
            SceneManager.LoadPending();
        }

        public static void DrawGizmos() => Send(Behaviours(), "OnDrawGizmos");

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.GetType().GetMethod(message, Members)?.Invoke(behaviour, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        // The start registers a builder for each build index.
        public static readonly Dictionary<int, Action<int>> builders = new();
        static Scene active;
        static int? pending;

        public static Scene GetActiveScene() => active;

        // Inside a frame the load waits for the frame's end, as in Unity.
        public static void LoadScene(int buildIndex) { pending = buildIndex; if (!Engine.inFrame) LoadPending(); }

        internal static void LoadPending()
        {
            if (pending is not int buildIndex) return;
            pending = null;
            Engine.objects.Clear();
            Engine.started.Clear();
            active = new Scene { buildIndex = buildIndex };
            builders[buildIndex](buildIndex);
        }
    }
}
