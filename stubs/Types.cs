// Stand-in for the Unity engine, not Unity itself: the value types, services and components the game's
// code calls, behaving as that code expects of Unity. Sounds are printed, not heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        /// <summary>
        /// A vector is left unchanged only at exactly zero length. Unity returns zero for any
        /// length below a small epsilon.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this / magnitude : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float SqrMagnitude(Vector3 a) => a.sqrMagnitude;
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    /// <summary>A rotation kept as the directions it faces.</summary>
    public struct Quaternion
    {
        internal Vector3 forward, up;

        public static Quaternion identity => LookRotation(Vector3.forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => new Quaternion { forward = forward.normalized, up = upwards };
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
        public static void Break() => Console.WriteLine("[break]");
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    /// <summary>Kept in the file that PLAYERPREFS_FILE names, by default beside the program.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        static readonly Dictionary<string, object> values = !File.Exists(file) ? new Dictionary<string, object>() :
            File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[1], p => p[0] == "i" ? (object)int.Parse(p[2]) : float.Parse(p[2], CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void Save() => File.WriteAllLines(file, values.Select(p => FormattableString.Invariant($"{(p.Value is int ? "i" : "f")}\t{p.Key}\t{p.Value}")));
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.wav").Select(f => (T)(Object)new AudioClip(f)).ToArray();
    }

    public class AudioClip : Object
    {
        public float length;

        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] wav = File.ReadAllBytes(file);
            length = (float)BitConverter.ToInt32(wav, 40) / BitConverter.ToInt32(wav, 28);
        }
    }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float volume = 1, spatialBlend, minDistance, maxDistance;
        public bool loop, playOnAwake;
        float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            playingUntil = loop ? float.MaxValue : Time.time + clip.length;
            Print(clip);
        }

        public void Stop() => playingUntil = 0;

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            playingUntil = Math.Max(playingUntil, Time.time + oneShot.length);
            Print(oneShot);
        }

        /// <summary>
        /// Only prints here, whereas Unity plays the clip from a temporary object at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine($"[sound] {clip.name} at {position}");

        void Print(AudioClip played) => Console.WriteLine($"[sound] {played.name}{(loop ? " (loop)" : "")} on {name}");
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored here, and nothing moves the body, unlike Unity's physics.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class Animator : Component
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>
        /// The trigger stays true forever here, whereas in Unity an animator transition consumes
        /// it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;
    }

    public class Sprite : Object { }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>Walks its transform straight toward the destination at its speed, facing the way it goes.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool hasPath, pathPending;
        public NavMeshPathStatus pathStatus;
        Vector3 destination;

        public float remainingDistance => (destination - transform.position).magnitude;
        public Vector3 desiredVelocity => hasPath && remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : new Vector3();

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>
        /// Moves in a straight line at full speed, ignoring obstacles and acceleration, unlike
        /// Unity's agent. pathPending and pathStatus are never changed.
        /// </summary>
        void Update()
        {
            Vector3 way = destination - transform.position;
            if (!hasPath || way.sqrMagnitude == 0) return;
            transform.rotation = Quaternion.LookRotation(way, Vector3.up);
            float step = speed * Time.deltaTime;
            transform.position = step >= way.magnitude ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
