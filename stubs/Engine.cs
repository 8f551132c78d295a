// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, the scene
// lifecycle, coroutines, time, input and the application. Nothing is drawn and there is no physics
// step; EngineHost is the host side that loads scenes, runs frames and feeds input and contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects never compare equal to null in this stub, unlike Unity, whose Object
    /// overloads == so that they do.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Only a GameObject works here; a component throws InvalidCastException in this stub,
        /// while Unity accepts a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static void DestroyObject(Object target)
        {
            // The object is destroyed at once, while Unity delays destruction until after the
            // current Update loop.
            EngineHost.Destroy((GameObject)target);
        }

        /// <summary>An asset such as a texture is released.</summary>
        public static void Destroy(Object target)
        {
            // This only marks the target; in this stub a GameObject or component passed here stays
            // in the scene and keeps running, unlike Unity.
            target.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            transform.parent = parent;
            all.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool isKept { get { return transform.parent == null ? kept : transform.parent.gameObject.isKept; } }

        /// <summary>
        /// No OnEnable or OnDisable is sent, and running coroutines are left alone; Unity sends
        /// those messages and stops the object's coroutines on deactivation.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            EngineHost.Created(component as MonoBehaviour);
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public bool CompareTag(string value) { return tag == value; }

        public override string ToString()
        {
            var parts = new List<string> { name + (activeInHierarchy ? " (active)" : " (inactive)"), "position " + transform.position };
            if (transform.localScale.x != 1 || transform.localScale.y != 1) parts.Add("scale " + transform.localScale);
            parts.AddRange(components.Where(c => !(c is Transform) && !(c is MonoBehaviour)).Select(c => c.ToString()));
            return string.Join("; ", parts);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            // Components on inactive children are included, which Unity's parameterless
            // GetComponentsInChildren leaves out.
            var found = new List<T>(gameObject.components.OfType<T>());
            foreach (Transform child in transform.children)
                found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public bool CompareTag(string value) { return gameObject.CompareTag(value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parents' rotation and scale are ignored in this stub, which only adds offsets; Unity
            // applies them.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        internal static double now, realNow;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)realNow; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Destroys every object that is not kept, then has the host build the scene and wakes it.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.isKept).ToList())
                EngineHost.Destroy(go);
            EngineHost.LoadScene(name);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.quitRequested = true;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, C, K, Escape }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static List<Touch> touches = new List<Touch>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    /// <summary>
    /// The host side: what the engine itself would do. Loads scenes through SceneLoader, runs
    /// frames, and delivers touches, keys, pauses and physics contacts.
    /// </summary>
    public static class EngineHost
    {
        public static Action<string> SceneLoader;
        public static bool quitRequested;
        public static readonly List<string> log = new List<string>();
        public static readonly List<Exception> errors = new List<Exception>();
        public static int frameCount { get; private set; }

        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> waking;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> later = new List<Action>();

        internal static void Created(MonoBehaviour behaviour)
        {
            if (behaviour == null) return;
            behaviours.Add(behaviour);
            if (waking != null) waking.Add(behaviour);
            else Send(behaviour, "Awake");
        }

        /// <summary>Builds the scene, then calls Awake on its behaviours in creation order.</summary>
        public static void LoadScene(string name)
        {
            waking = new List<MonoBehaviour>();
            SceneLoader(name);
            List<MonoBehaviour> built = waking;
            waking = null;
            // Awake also goes to behaviours on inactive objects, unlike Unity, which wakes them
            // only when their object first becomes active.
            foreach (MonoBehaviour behaviour in built)
                if (!behaviour.destroyed) Send(behaviour, "Awake");
        }

        internal static void Destroy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                Destroy(child.gameObject);
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnDestroy");
                behaviour.destroyed = true;
                behaviours.Remove(behaviour);
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner.gameObject == go).ToList())
                Stop(coroutine);
            go.destroyed = true;
            GameObject.all.Remove(go);
        }

        /// <summary>Calls the named message on a behaviour if it has it; an exception is logged, as the engine does.</summary>
        public static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        public static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner).ToList())
                Stop(coroutine);
        }

        static void Stop(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more || coroutine.owner.destroyed)
            {
                Stop(coroutine);
                return;
            }
            coroutine.waitFor = coroutine.routine.Current;
            coroutine.frame = frameCount;
            var wait = coroutine.waitFor as WaitForSeconds;
            coroutine.resumeAt = wait == null ? 0 : Time.now + wait.seconds;
        }

        static bool Ready(Coroutine coroutine)
        {
            if (coroutine.waitFor is Coroutine other) return other.done;
            if (coroutine.waitFor is WaitForEndOfFrame) return false;
            return coroutine.frame < frameCount && Time.now >= coroutine.resumeAt - 1e-6;
        }

        /// <summary>Hands a callback to the next frame, as an SDK answers asynchronously.</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>
        /// One frame: time advances, queued callbacks run, new behaviours start, active ones
        /// update, coroutines resume, then those waiting for the end of the frame.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.realNow += seconds;
            foreach (AudioSource source in GameObject.all.SelectMany(g => g.components.OfType<AudioSource>()))
                if (source.isPlaying) source.time += seconds;

            List<Action> callbacks = later;
            later = new List<Action>();
            foreach (Action callback in callbacks)
                callback();

            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.destroyed || behaviour.started || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                if (!behaviour.destroyed && behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, "Update");

            foreach (Coroutine coroutine in coroutines.ToList())
                if (!coroutine.done && Ready(coroutine)) Step(coroutine);
            foreach (Coroutine coroutine in coroutines.ToList())
                if (!coroutine.done && coroutine.waitFor is WaitForEndOfFrame) Step(coroutine);

            Input.touches.Clear();
            Input.keys.Clear();
        }

        public const float FrameLength = 1f / 30f;

        /// <summary>Runs frames of 1/30 s for the given seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameLength);
            for (int i = 0; i < frames && !quitRequested; i++)
                RunFrame(FrameLength);
        }

        /// <summary>One finger touches the screen for one frame.</summary>
        public static void Tap()
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Began });
            RunFrame(FrameLength);
        }

        /// <summary>A key goes down for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
            RunFrame(FrameLength);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                Send(behaviour, "OnApplicationPause", paused);
        }

        /// <summary>Physics: other's collider enters the trigger on receiver.</summary>
        public static void Enter(GameObject receiver, GameObject other)
        {
            foreach (MonoBehaviour behaviour in receiver.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
        }

        /// <summary>Physics: other collides with receiver.</summary>
        public static void Hit(GameObject receiver, GameObject other)
        {
            foreach (MonoBehaviour behaviour in receiver.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, "OnCollisionEnter2D", new Collision2D(other));
        }

        /// <summary>The live object of that name, active ones first.</summary>
        public static GameObject Find(string name)
        {
            return GameObject.all.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        /// <summary>The live component of that type, as the scene holds it.</summary>
        public static Component FindComponent(Type type)
        {
            return GameObject.all.SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return GameObject.all.Where(g => g.activeInHierarchy);
        }
    }
}
