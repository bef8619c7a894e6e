// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI), not the engine itself:
// only the members that the game's scripts, the example host and the tests call. It runs frames and
// coroutines, a plain physics of falling onto the ground and of trigger radii, and renders nothing.
// StandIn, at the end, is the stand-in's own host-facing class, not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // A destroyed object tests false, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destroys at the end of the frame, or after t seconds of scaled time; the earliest request wins.
        public static void Destroy(Object obj, float t = 0f)
        {
            // Child objects are not destroyed along with their parent here; Unity destroys a
            // GameObject's whole hierarchy.
            float at = Time.time + t;
            if (obj && (!StandIn.pending.TryGetValue(obj, out float was) || at < was))
            {
                StandIn.pending[obj] = at;
            }
        }

        /// <summary>
        /// Copies only the object's own components, each as a shallow field copy, and no Awake runs
        /// on the clone during the call. Unity also copies child objects and awakes an active clone
        /// before Instantiate returns.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.components.Clear();
            foreach (Component part in source.components)
            {
                Component clone = (Component)part.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            return original is Component ? copy.components[source.components.IndexOf((Component)original)] : copy;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return StandIn.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (Type type in components)
            {
                AddComponent(type);
            }
            StandIn.scene.Add(this);
        }

        public bool activeSelf { get { return active; } }

        /// <summary>
        /// Activating here runs no Awake or OnEnable at once; Unity awakes a newly active object's
        /// scripts during SetActive.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        // A Transform added in place of the plain one (a RectTransform) becomes the object's transform.
        public Component AddComponent(Type type)
        {
            // An added script's Awake waits for the next frame here, while Unity calls it during
            // AddComponent on an active object.
            Component part = (Component)Activator.CreateInstance(type);
            part.gameObject = this;
            if (part is Transform)
            {
                components.Remove(transform);
                transform = (Transform)part;
            }
            components.Add(part);
            return part;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        // Calls the named method on each MonoBehaviour of this object, enabled or not.
        public void SendMessage(string methodName, object value)
        {
            // Sent even when the object is inactive, and a missing receiver is ignored. Unity
            // sends nothing to inactive objects and by default logs an error when no script has
            // the method.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                StandIn.Call(script, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Only the object's own active flag is checked. In Unity, an object under an inactive
            // parent is not found either.
            return StandIn.scene.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return StandIn.scene.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Returns nothing, unlike Unity's Coroutine handle. The routine also keeps running while
        /// its object is inactive, where Unity stops it on deactivation.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            StandIn.StartCoroutine(this, routine);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }

    // Position relative to the parent (no parent rotation or scale); the facing has no roll.
    public class Transform : Component
    {
        public Vector3 localPosition;
        private Vector3 facing = Vector3.forward;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get { return parent ? parent.position + localPosition : localPosition; }
            set { localPosition = parent ? value - parent.position : value; }
        }

        public Vector3 forward
        {
            get { return facing; }
            set { facing = value.normalized; }
        }

        public Vector3 right { get { return Vector3.Cross(Vector3.up, facing).normalized; } }

        public void SetParent(Transform newParent)
        {
            Vector3 at = position;
            parent = newParent;
            position = at;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return right * direction.x + Vector3.Cross(facing, right) * direction.y + facing * direction.z;
        }

        // Turns about the vertical axis by yAngle degrees, clockwise seen from above.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // xAngle and zAngle are ignored; Unity turns about all three axes.
            double a = yAngle * Math.PI / 180.0;
            float sin = (float)Math.Sin(a);
            float cos = (float)Math.Cos(a);
            forward = new Vector3(facing.x * cos + facing.z * sin, facing.y, facing.z * cos - facing.x * sin);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void LookAt(Transform target)
        {
            forward = target.position - position;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1e-5f ? this / length : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        // The angle in degrees, 0 to 180.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float cos = Dot(from.normalized, to.normalized);
            return (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, cos))) * 180.0 / Math.PI);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Max(0f, Math.Min(1f, t));
            return a + (b - a) * t;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    // A trigger here is a sphere: a controller whose centre comes within radius enters it.
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    // Flat ground whose surface lies at its object's height.
    public class TerrainCollider : Collider
    {
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        private float fallSpeed;

        // Moves by speed's x and z per second and falls under gravity onto the highest ground below its
        // feet; touching that ground sends OnControllerColliderHit with the ground's object.
        public void SimpleMove(Vector3 speed)
        {
            // Returns nothing, where Unity returns whether the controller is grounded. It also
            // collides only with ground below, passing through walls and other controllers.
            float dt = Time.deltaTime;
            Vector3 from = transform.position;
            float feet = from.y - height / 2f;
            TerrainCollider ground = Object.FindObjectsOfType<TerrainCollider>()
                .Where(g => g.transform.position.y <= feet + 0.01f)
                .OrderByDescending(g => g.transform.position.y).FirstOrDefault();
            fallSpeed += 9.81f * dt;
            Vector3 to = new Vector3(from.x + speed.x * dt, from.y - fallSpeed * dt, from.z + speed.z * dt);
            bool landed = ground && to.y - height / 2f <= ground.transform.position.y;
            if (landed)
            {
                to.y = ground.transform.position.y + height / 2f;
                fallSpeed = 0f;
            }
            transform.position = to;
            if (landed)
            {
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = ground.gameObject });
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public float speed = 1f;
    }

    // Holds clip states. Nothing in this game plays a clip, so none is ever playing.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// An unknown name throws KeyNotFoundException here; Unity returns null.
        /// </summary>
        public AnimationState this[string name] { get { return states[name]; } }

        public bool isPlaying { get { return false; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState();
        }

        public bool IsPlaying(string name)
        {
            return false;
        }

        public void Stop()
        {
        }
    }

    // A trigger's state stays current for a second of scaled time.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = "";
        private float stateStart;

        public void SetTrigger(string name)
        {
            state = name;
            stateStart = Time.time;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored.
            return new AnimatorStateInfo(Time.time - stateStart < 1f ? state : "");
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    // Kept in memory for the program's run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    // Reads the Resources folder beside the program: a TextAsset is the file's text, a component type is
    // a prefab holding that component. Null when no file has that name.
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                return null;
            }
            if (systemTypeInstance == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllText(file)) { name = path };
            }
            GameObject prefab = new GameObject(path, typeof(RectTransform));
            StandIn.scene.Remove(prefab);
            return prefab.AddComponent(systemTypeInstance);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // max is never returned here, while Unity's float Range can return it.
            return min + (float)source.NextDouble() * (max - min);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; private set; }

        // Destroys the current scene and has the host build the one asked for.
        public static void LoadLevel(int index)
        {
            // Takes effect inside the call: the old scene's scripts get OnDestroy and the new
            // scene is built before LoadLevel returns. Unity finishes the switch at the end of the
            // current frame.
            foreach (GameObject o in StandIn.scene.ToList())
            {
                StandIn.DestroyNow(o);
            }
            StandIn.pending.Clear();
            StandIn.inside.Clear();
            loadedLevel = index;
            StandIn.buildScene(index);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            // Gives the value set through StandIn.SetAxis with no smoothing, and 0 for an unknown
            // axis. Unity smooths keyboard axes and throws for an axis that is not set up.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }

    /// <summary>
    /// The stand-in's own host-facing class, not Unity API: the host registers how to build a scene,
    /// runs frames and holds the joystick's axes.
    /// </summary>
    public static class StandIn
    {
        public const float FrameSeconds = 1f / 30f;

        // Builds the scene of the given index; Application.LoadLevel calls it.
        public static Action<int> buildScene;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<Object, float> pending = new Dictionary<Object, float>();
        internal static readonly HashSet<(SphereCollider, CharacterController)> inside = new HashSet<(SphereCollider, CharacterController)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frameCount;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
            public int frame;
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0; i--)
            {
                Frame(FrameSeconds);
            }
        }

        // One frame: Awake, then Start, then Update of the enabled scripts on active objects, the
        // triggers entered, the coroutines that are due, and the destroys that are due.
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            // Scripts keeps only enabled scripts, so a disabled script's Awake waits until it is
            // enabled. Unity awakes scripts on active objects whether enabled or not.
            foreach (MonoBehaviour script in Scripts().Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake", null);
            }
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start", null);
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.started))
            {
                if (script && script.enabled && script.gameObject.activeSelf)
                {
                    Call(script, "Update", null);
                }
            }
            // Only OnTriggerEnter is sent; there is no OnTriggerStay or OnTriggerExit as in Unity.
            foreach (SphereCollider trigger in Object.FindObjectsOfType<SphereCollider>().Where(t => t.isTrigger))
            {
                foreach (CharacterController mover in Object.FindObjectsOfType<CharacterController>())
                {
                    bool within = mover.gameObject != trigger.gameObject
                        && Vector3.Distance(mover.transform.position, trigger.transform.position) <= trigger.radius;
                    if (!within)
                    {
                        inside.Remove((trigger, mover));
                    }
                    else if (inside.Add((trigger, mover)))
                    {
                        trigger.gameObject.SendMessage("OnTriggerEnter", mover);
                    }
                }
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner)
                {
                    routines.Remove(routine);
                }
                else if (frameCount > routine.frame && Time.time >= routine.until && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (KeyValuePair<Object, float> due in pending.Where(p => p.Value <= Time.time).ToList())
            {
                pending.Remove(due.Key);
                DestroyNow(due.Key);
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            return scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(s => s.enabled).ToList();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        // Runs the coroutine to its next yield: WaitForSeconds waits on scaled time, anything else a frame.
        private static bool Advance(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.until = Time.time + (wait != null ? wait.seconds : 0f);
            routine.frame = frameCount;
            return true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject whole = obj as GameObject;
            List<Component> parts = whole ? whole.components.ToList() : new List<Component> { (Component)obj };
            foreach (MonoBehaviour script in parts.OfType<MonoBehaviour>().Where(s => s.awoken))
            {
                Call(script, "OnDestroy", null);
            }
            foreach (Component part in parts)
            {
                part.destroyed = true;
                part.gameObject.components.Remove(part);
            }
            if (whole)
            {
                whole.destroyed = true;
                scene.Remove(whole);
            }
        }

        // Calls a script's message method if it has one; like Unity, an exception is printed and the
        // frame goes on.
        internal static void Call(MonoBehaviour script, string message, object value)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
