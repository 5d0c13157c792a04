// Stand-in for the Unity engine: its value types, math, time, input and attributes.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0) {
        }

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    }

    // Keeps the Euler angles it was made from, normalised to 0..360 as Unity reports them.
    public struct Quaternion {
        private Vector3 euler;

        public static Quaternion identity { get { return new Quaternion(); } }

        public Vector3 eulerAngles { get { return euler; } }

        public static Quaternion Euler(float x, float y, float z) {
            return new Quaternion { euler = new Vector3(Normal(x), Normal(y), Normal(z)) };
        }

        private static float Normal(float angle) {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Abs(float f) { return Math.Abs(f); }

        public static float Lerp(float a, float b, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    // The host sets the mouse through Engine.Mouse; button 0 is the only one.
    public static class Input {
        internal static bool held;
        internal static bool released;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
    }

    // Screen coordinates are world coordinates here.
    public class Camera : Behaviour {
        /// <summary>
        /// This stub always returns one instance, made once; Unity's Camera.main looks up an
        /// enabled camera tagged MainCamera and gives null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return position;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            // This stub writes to standard output; Unity writes to its own console and log file.
            Console.WriteLine(message);
        }
    }

    [Flags]
    public enum HideFlags {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute {
    }
}

namespace UnityEngine.Serialization {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute(string oldName) {
            this.oldName = oldName;
        }

        public string oldName { get; private set; }
    }
}
