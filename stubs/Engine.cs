// Stand-in for the Unity player's part around the scripts (not part of Unity's API): the running
// scene, frames, scene loads, input and collisions, driven by the host program (example/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static string pendingScene;
        internal static bool quitRequested;
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> BuildScene;

        /// <summary>Where the stand-ins print what happens.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>When set, frames are paced at 60 a second of wall-clock time.</summary>
        public static bool RealTime;

        public static string SceneName { get; private set; }
        public static bool QuitRequested => quitRequested;
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Takes a template object (a prefab) out of the scene; Instantiate copies it back in.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.Remove();
            return gameObject;
        }

        /// <summary>Empties the scene, kept objects too, and loads the named scene (before the next frame).</summary>
        public static void Start(string sceneName)
        {
            foreach (var gameObject in objects.ToArray())
                gameObject.Remove();
            quitRequested = false;
            pendingScene = sceneName;
            Frame();
        }

        /// <summary>
        /// Loads a pending scene, calls Start once on each component of an active object before its
        /// first Update, then Update, in the order the components were added.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null)
            {
                var sceneName = pendingScene;
                pendingScene = null;
                foreach (var gameObject in objects.Where(o => !o.kept && o.transform.parent == null).ToArray())
                    gameObject.Remove();
                SceneName = sceneName;
                BuildScene(sceneName);
                Log("scene " + sceneName + " loaded");
            }

            var frame = behaviours.ToArray();
            foreach (var behaviour in frame.Where(b => !b.started && IsLive(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in frame.Where(b => b.started && IsLive(b)))
                Call(behaviour, "Update");

            Input.down.Clear();
            Input.mouseDown = false;
            Input.mouseUp = false;
            if (RealTime)
                Thread.Sleep(1000 / 60);
        }

        public static void Frames(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !quitRequested; i++)
                Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
        }

        public static void PressMouse(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.mouseDown = true;
        }

        public static void ReleaseMouse()
        {
            Input.mouseUp = true;
        }

        /// <summary>Calls OnCollisionEnter2D on every script of the hit object.</summary>
        public static void Collide(GameObject hit, GameObject other)
        {
            foreach (var behaviour in hit.components.OfType<MonoBehaviour>().ToArray())
                Call(behaviour, "OnCollisionEnter2D", new Collision2D(other));
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy;
        }

        private static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            var key = (behaviour.GetType(), message);
            if (!_methods.TryGetValue(key, out var method))
            {
                method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    arguments.Select(a => a.GetType()).ToArray(), null);
                _methods[key] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
