// Stand-in for the Unity engine's input, physics, sound, particle, curve and UI parts. There is
// no simulation: the parts hold what the host reports and keep what the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, Space, A, Z, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> wentDown = new HashSet<KeyCode>();

        /// <summary>Set by the host: the mouse's horizontal movement in each frame.</summary>
        public static float mouseX;

        /// <summary>Set by the host: a key goes down or up and stays so.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) wentDown.Add(key);
            if (!down) held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => wentDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && held.Contains(KeyCode.Mouse0);

        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mouseX;
            return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
        }

        internal static void EndFrame() => wentDown.Clear();

        internal static void Reset()
        {
            held.Clear();
            wentDown.Clear();
            mouseX = 0;
        }
    }

    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;

        /// <summary>The last world force and local torque that a script gave, for the host to read.</summary>
        public Vector3 force, relativeTorque;

        public void AddForce(Vector3 force, ForceMode mode) => this.force = force;
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => relativeTorque = torque;
    }

    public class Collider : Component { }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public float radius;
        public float rpm;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public WheelFrictionCurve sidewaysFriction;

        /// <summary>Set by the host: the collider that the wheel stands on, or null in the air.</summary>
        public Collider ground;

        public bool isGrounded => ground != null;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.AngleAxis(steerAngle, Vector3.up);
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { collider = ground };
            return isGrounded;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class AnimationCurve
    {
        readonly List<Vector2> keys = new List<Vector2>();

        /// <summary>Adds a key in time order and returns its index.</summary>
        public int AddKey(float time, float value)
        {
            int index = keys.FindIndex(k => k.x > time);
            if (index < 0) index = keys.Count;
            keys.Insert(index, new Vector2(time, value));
            return index;
        }

        /// <summary>Linear between keys; the first and last values hold outside them.</summary>
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0;
            if (time <= keys[0].x) return keys[0].y;
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].x)
                {
                    Vector2 a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.y, b.y, (time - a.x) / (b.x - a.x));
                }
            }
            return keys[keys.Count - 1].y;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
        public float fillAmount;
    }
}

namespace UnityEngine.AI
{
    /// <summary>No navigation mesh: a destination is planned as a straight line to it.</summary>
    public class NavMeshAgent : Component
    {
        public bool updateRotation = true, updatePosition = true, updateUpAxis = true;
        public NavMeshPath path { get; } = new NavMeshPath();

        public bool SetDestination(Vector3 target)
        {
            path.corners = new[] { target };
            return true;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int count = System.Math.Min(corners.Length, results.Length);
            System.Array.Copy(corners, results, count);
            return count;
        }
    }
}
