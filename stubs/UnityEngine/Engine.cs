// Stand-in for Unity's player loop and its services (Time, Input, Camera, Screen, Debug, Application,
// SceneManager, coroutines): not Unity. Engine.Frame runs one fixed frame; whoever plays Unity's
// part (the example) calls it and registers how each scene is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static int frame;
        internal static double time;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static string sceneToLoad;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Start, FixedUpdate and the physics step, Update, coroutines, OnGUI, then the end-of-frame
        /// destroys and scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += FrameTime;
            // Time.deltaTime is always 0.02 here, while Unity's Time.deltaTime is the measured
            // length of the last frame and varies.
            Time.deltaTime = FrameTime;
            var behaviours = Live<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.enabled && b))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them zero or more times per frame to keep a fixed timestep.
            SendAll(behaviours, "FixedUpdate");
            Physics2D.Step();
            SendAll(behaviours, "Update");
            foreach (var coroutine in coroutines.ToList().Where(c => frame >= c.frame && time >= c.time - 1e-6))
            {
                coroutine.Step();
            }
            // OnGUI runs once per frame here, while Unity calls it once for each GUI event,
            // usually several times a frame.
            SendAll(behaviours, "OnGUI");
            while (toDestroy.Count > 0)
            {
                var gameObject = toDestroy[0];
                toDestroy.RemoveAt(0);
                gameObject.DestroyNow();
            }
            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                foreach (var gameObject in Object.all.Where(g => g.live).ToList())
                {
                    gameObject.DestroyNow();
                }
                SceneManagement.SceneManager.sceneBuilders[scene]();
            }
            Input.EndFrame();
        }

        private static void SendAll(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && behaviour.enabled && behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Components of active objects in the scene.</summary>
        internal static List<T> Live<T>() =>
            Object.all.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

        /// <summary>Calls the message method, if the component has one; an exception is logged, as Unity does.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        internal static bool Guard(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
                return false;
            }
        }

        internal static void Guard(Action action) => Guard(() => { action(); return true; });
    }

    public class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal int frame;
        internal double time;

        /// <summary>Runs to its first yield at once, as Unity does.</summary>
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Engine.coroutines.Add(this);
            Step();
        }

        internal void Step()
        {
            if (!owner || !Engine.Guard(routine.MoveNext))
            {
                Engine.coroutines.Remove(this);
                return;
            }
            frame = Engine.frame + 1;
            time = routine.Current is WaitForSeconds wait ? Engine.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        /// <summary>Stand-in: set by whoever plays the mouse.</summary>
        public static Vector3 mousePosition;
        private static bool held, down, up;

        /// <summary>Stand-in: presses or releases mouse button 0 for the next frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        internal static void EndFrame() => down = up = false;

        /// <summary>
        /// Only button 0 is modelled here, so other buttons always read false, unlike in Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    /// <summary>Screen and world points are the same.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Any live camera is returned here, while Unity's Camera.main needs the MainCamera tag.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// Both conversions return the point unchanged, unlike Unity, which projects through the
        /// camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Screen
    {
        public static int height;
    }

    public static class Cursor { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color = default) { }
    }

    public static class Application
    {
        /// <summary>Raised after OnApplicationQuit has reached every script.</summary>
        public static event Action quitting;

        /// <summary>
        /// Only the messages and the event are sent here and frames keep running, whereas Unity's
        /// player shuts down.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in Engine.Live<MonoBehaviour>())
            {
                Engine.Send(behaviour, "OnApplicationQuit");
            }
            quitting?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Stand-in: how each scene is built, registered by whoever plays Unity's part.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
