// Stand-in for the Unity engine, not the engine itself: the host's side (scenes, the frame loop,
// coroutines, messages, destroys) and the static services that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the engine does around the scripts; the host program drives it.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        internal static int loadedLevel;
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        /// <summary>Adds a scene to the build, in build order.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static void Load(string name) => Load(scenes.FindIndex(scene => scene.name == name));

        /// <summary>Clears the scene and builds the one at that build index.</summary>
        internal static void Load(int index)
        {
            // The new scene is built at once, inside this call, where Unity's
            // SceneManager.LoadScene finishes loading only in the next frame.
            Action build = scenes[index].build;
            foreach (var o in objects)
                o.live = false;
            objects.Clear();
            destroys.Clear();
            routines.Clear();
            Physics2D.contacts.Clear();
            loadedLevel = index;
            build();
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, destroys; then time moves on.</summary>
        public static void Frame(params string[] keys)
        {
            Input.Next(keys);
            // The frame loop sends only Start, FixedUpdate and Update; Unity also calls Awake,
            // OnEnable and LateUpdate.
            Each("Start", true);
            // FixedUpdate runs exactly once a frame, where Unity runs it as many times as its
            // fixed timestep fits.
            Each("FixedUpdate");
            Physics2D.Step();
            Each("Update");
            foreach (var routine in routines.ToList())
                if (!routine.owner.gameObject.live || Time.time >= routine.until && !Advance(routine))
                    routines.Remove(routine);
            Flush();
            Time.time = ++frame * Time.deltaTime;
        }

        /// <summary>A button wired to the method: every active behaviour that has it gets it.</summary>
        public static int Click(string method, object arg)
        {
            int receivers = objects.ToList().Count(o => o.activeInHierarchy && Send(o, method, arg));
            Flush();
            return receivers;
        }

        /// <summary>Takes the object and its children out of play: a destroyed object, or a template.</summary>
        public static void Remove(GameObject o)
        {
            o.live = false;
            objects.Remove(o);
            foreach (var child in o.transform.children)
                Remove(child.gameObject);
        }

        internal static bool Send(GameObject o, string method, object arg)
        {
            bool received = false;
            foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList())
                received |= Invoke(behaviour, method, arg);
            return received;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
                routines.Add(routine);
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
                return false;
            routine.until = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime / 2);
            return true;
        }

        private static void Each(string method, bool starting = false)
        {
            foreach (var behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (behaviour.gameObject.activeInHierarchy && behaviour.started != starting)
                {
                    behaviour.started = true;
                    Invoke(behaviour, method, null);
                }
        }

        private static void Flush()
        {
            foreach (var o in destroys.ToList())
                Remove(o);
            destroys.Clear();
        }

        /// <summary>Calls the method if the behaviour has it; what it throws is printed and play goes on.</summary>
        private static bool Invoke(MonoBehaviour behaviour, string method, object arg)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                return false;
            try
            {
                info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Exception error = e.InnerException ?? e;
                Debug.Log("Error: " + error.GetType().Name + " in " + behaviour.GetType().Name + "." + method + ": " + error.Message);
            }
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame is 0.02 seconds long, where Unity's deltaTime is the measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// A writable field, where Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition;
        private static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();

        internal static void Next(string[] keys)
        {
            before = held;
            held = new HashSet<string>(keys);
        }

        /// <summary>
        /// An unknown key name just gives false, where Unity throws.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetKeyUp(string name) => before.Contains(name) && !held.Contains(name);
    }

    public static class Random
    {
        private static System.Random rolls = new System.Random();

        public static void InitState(int seed) => rolls = new System.Random(seed);
        /// <summary>
        /// Never returns 1, where Unity's Random.value can.
        /// </summary>
        public static float value => (float)rolls.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;

        public static void LoadLevel(int index) => Engine.Load(index);
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
