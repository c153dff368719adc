// Stand-in for the Unity engine, which cannot run here: only the members that src/ calls, doing
// plain work, and Engine.Frame, the stand-in's own frame loop (not a Unity API) that the host calls
// once a frame. Rotation, physics and rendering are not modelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }
    public struct Quaternion
    {
        /// <summary>
        /// Euler ignores its angles and returns a default quaternion, unlike Unity, which builds
        /// the rotation.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) { return new Quaternion(); }
    }
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public class Object
    {
        public string name;
        /// <summary>
        /// The rotation is ignored and children are not copied, unlike Unity, which rotates the
        /// copy and clones its hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject Copy = new GameObject(original.name + "(Clone)");
            Copy.transform.position = position;
            Copy.transform.localScale = original.transform.localScale;
            foreach (Component Part in original.Components.Where(c => !(c is Transform)))
            {
                Copy.Attach(Part.Copy());
            }
            return Copy;
        }
        /// <summary>
        /// Only GameObjects are removed; passing a component does nothing here, whereas Unity
        /// destroys that component. Children of the object are not removed either.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.Objects.Remove(obj as GameObject); }
        /// <summary>
        /// Does nothing here, whereas Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }
    public class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        public Transform transform;
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }
        public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new()
        {
            T Part = new T();
            Attach(Part);
            return Part;
        }
        internal void Attach(Component Part)
        {
            Part.gameObject = this;
            // A RectTransform takes the place of the plain Transform.
            if (Part is Transform NewTransform)
            {
                Components.Remove(transform);
                transform = NewTransform;
            }
            Components.Add(Part);
            if (Part is MonoBehaviour Behaviour)
            {
                Engine.Waking.Add(Behaviour);
            }
        }
    }
    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }
    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 position
        {
            // Only the parent's position is added, unlike Unity, which also applies the parent's
            // rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }
    public class RectTransform : Transform { }
    public class Camera : Behaviour
    {
        public float aspect;
        public Color backgroundColor;
    }
    public class Material
    {
        Dictionary<string, Color> Colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { Colors[name] = value; }
        public Color GetColor(string name) { return Colors[name]; }
    }
    public class Renderer : Component
    {
        public Material material = new Material();
    }
    public class TrailRenderer : Renderer { }
    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Input
    {
        // Fed by the host in place of a mouse.
        public static bool ButtonHeld;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) { return button == 0 && ButtonHeld; }
    }
    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s per frame, unlike Unity, where deltaTime varies from frame to frame.
        /// </summary>
        public const float deltaTime = 0.02F;
    }
    public static class Application
    {
        /// <summary>
        /// Returns the working directory here, unlike Unity, which gives a per-application data
        /// folder.
        /// </summary>
        public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
    }
    public static class Resources
    {
        /// <summary>
        /// Only GameObjects are searched, so asking for a component type returns an empty array,
        /// unlike Unity.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.Objects.OfType<T>().ToArray(); }
    }
    public static class Random
    {
        static System.Random Generator = new System.Random();
        public static int Range(int min, int max) { return Generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)Generator.NextDouble() * (max - min); }
    }
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>
    /// The frame loop: Awake then Start of each new behaviour, FixedUpdate, collisions, Update.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Waking = new List<MonoBehaviour>();
        static HashSet<(GameObject, GameObject)> Contacts = new HashSet<(GameObject, GameObject)>();

        public static void Frame()
        {
            // Awake waits for the next Frame here, whereas Unity calls it during AddComponent or
            // Instantiate.
            List<MonoBehaviour> New = Waking.ToList();
            Waking.Clear();
            Send(New, "Awake");
            Send(New, "Start");
            Send(Live(), "FixedUpdate");
            Collide();
            Send(Live(), "Update");
        }
        static List<MonoBehaviour> Live() { return Objects.SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList(); }
        static MethodInfo Message(MonoBehaviour Behaviour, string Name)
        {
            return Behaviour.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        static void Send(List<MonoBehaviour> Behaviours, string Name)
        {
            foreach (MonoBehaviour Behaviour in Behaviours.Where(b => Objects.Contains(b.gameObject)))
            {
                Call(Behaviour, Name);
            }
        }
        static void Call(MonoBehaviour Behaviour, string Name, params object[] Arguments)
        {
            Message(Behaviour, Name)?.Invoke(Behaviour, BindingFlags.DoNotWrapExceptions, null, Arguments, null);
        }
        // A contact is a box overlap (position ± localScale / 2); OnCollisionEnter is sent as it begins.
        static void Collide()
        {
            HashSet<(GameObject, GameObject)> Now = new HashSet<(GameObject, GameObject)>();
            foreach (MonoBehaviour Behaviour in Live().Where(b => Message(b, "OnCollisionEnter") != null))
            {
                foreach (GameObject Other in Objects.Where(o => o != Behaviour.gameObject && o.GetComponent<Renderer>() != null && Overlap(Behaviour.transform, o.transform)).ToList())
                {
                    Now.Add((Behaviour.gameObject, Other));
                    if (!Contacts.Contains((Behaviour.gameObject, Other)))
                    {
                        Call(Behaviour, "OnCollisionEnter", new Collision { gameObject = Other });
                    }
                }
            }
            Contacts = Now;
        }
        static bool Overlap(Transform A, Transform B)
        {
            Vector3 Distance = A.position - B.position;
            return Math.Abs(Distance.x) * 2 <= A.localScale.x + B.localScale.x
                && Math.Abs(Distance.y) * 2 <= A.localScale.y + B.localScale.y
                && Math.Abs(Distance.z) * 2 <= A.localScale.z + B.localScale.z;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
    public class Image : Graphic
    {
        public float fillAmount = 1;
    }
    public class RawImage : Graphic { }
    public class Text : Graphic
    {
        public string text;
    }
    public class Slider : Behaviour
    {
        float Value;
        // Kept within 0 and 1.
        public float value { get { return Value; } set { Value = Math.Clamp(value, 0, 1); } }
    }
    public class Button : Behaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        UnityAction Listeners;
        public void AddListener(UnityAction call) { Listeners += call; }
        public void Invoke() { Listeners?.Invoke(); }
    }
}
