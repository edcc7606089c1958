// Stand-in for the Unity engine's scene: game objects, components, the transform hierarchy, the
// MonoBehaviour lifecycle and coroutines, run by a small frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();

        public string name;
        /// <summary>
        /// Any string can be set as a tag here, whereas Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
                // Only Awake runs here; Unity also calls OnEnable right after Awake on an active
                // object.
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static T[] FindObjectsOfType<T>() => EngineLoop.objects.SelectMany(o => o.GetComponents<T>()).ToArray();

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name);

        /// <summary>Calls the named method, whatever its visibility, on every script of the object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method name that no script has is ignored here, whereas Unity's default options
            // log an error that the message had no receiver.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Moves the transform under a new parent, keeping its pose in the world.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.magnitude > 0)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        /// <summary>Turns about the transform's own axis.</summary>
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Calls the named method, whatever its visibility, if the script has it.</summary>
        internal object Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        /// <summary>Runs the named coroutine to its first yield at once; the frame loop resumes it.</summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            var routine = (IEnumerator)Call(methodName, value);
            var running = new EngineLoop.Coroutine { routine = routine };
            if (running.Advance())
            {
                EngineLoop.coroutines.Add(running);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 here. In Unity it is the measured frame time in Update and the fixed
        /// timestep in FixedUpdate.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The host's side of the stand-in: RunFrame plays one frame of 0.02 s, Reset empties the scene.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int frame;

        internal class Coroutine
        {
            public IEnumerator routine;
            int resumeFrame;
            float resumeTime;

            public bool Ready => frame >= resumeFrame && Time.time >= resumeTime - 1e-4f;

            /// <summary>Runs to the next yield; false once the coroutine has ended.</summary>
            public bool Advance()
            {
                if (!routine.MoveNext()) return false;
                resumeFrame = frame + 1;
                resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                return true;
            }
        }

        public static void RunFrame()
        {
            foreach (var behaviour in behaviours.Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (string phase in new[] { "FixedUpdate", "Update" })
            {
                // Every frame runs FixedUpdate exactly once, before Update, whereas Unity runs it
                // zero or more times a frame as its fixed timestep requires.
                foreach (var behaviour in behaviours.ToList()) behaviour.Call(phase);
            }
            foreach (var running in coroutines.Where(c => c.Ready).ToList())
            {
                if (!running.Advance()) coroutines.Remove(running);
            }
            foreach (var behaviour in behaviours.ToList()) behaviour.Call("LateUpdate");
            Input.EndFrame();
            frame++;
            Time.time += Time.deltaTime;
        }

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Input.Reset();
            frame = 0;
            Time.time = 0;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction) { }
    }
}
