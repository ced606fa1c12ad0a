// A plain stand-in for the Unity engine (namespace UnityEngine), which no registry serves: only the
// members that src/ and the race host call, each doing what Unity does for that call. Engine is the
// host's entry to the frame loop that Unity runs itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public class Transform
    {
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
    }

    public class GameObject
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A message that no component has a method for is dropped silently here, while Unity by
        /// default logs an error for a SendMessage without a receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList())
                Engine.Call(component, methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invocations.Add(new Engine.Invocation { owner = this, methodName = methodName, next = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) =>
            Engine.invocations.RemoveAll(invocation => invocation.owner == this && invocation.methodName == methodName);

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { body = routine });
    }

    /// <summary>
    /// The frame loop. The first frame after a level is laid out calls Awake on every behaviour,
    /// then Start; each frame then calls Update, the invokes and coroutines that are due, and
    /// LateUpdate. Scaled time drives all of them, so a time scale of 0 freezes them.
    /// </summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string methodName; public float next, rate; }
        internal class Routine { public IEnumerator body; public float until; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static bool started;
        static int frame;

        public static void RunFrame(float seconds)
        {
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            // Awake and Start run only on the first frame after UnloadLevel, and on every
            // behaviour, even disabled ones or those on inactive objects; Unity calls Awake when
            // an object is created and skips Awake on inactive objects and Start on disabled
            // behaviours.
            if (!started)
            {
                started = true;
                behaviours.ForEach(b => Call(b, "Awake"));
                behaviours.ForEach(b => Call(b, "Start"));
            }
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeSelf))
                Call(b, "Update");
            foreach (var invocation in invocations.ToList())
            {
                if (invocations.Contains(invocation) && invocation.next <= Time.time)
                {
                    invocation.next += invocation.rate;
                    Call(invocation.owner, invocation.methodName);
                }
            }
            foreach (var routine in routines.ToList())
            {
                if (routine.frame < frame && routine.until <= Time.time)
                    Resume(routine);
            }
            foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeSelf))
                Call(b, "LateUpdate");
        }

        /// <summary>
        /// Drops every object, invoke and coroutine, as loading a level does.
        /// </summary>
        public static void UnloadLevel()
        {
            objects.Clear();
            invocations.Clear();
            routines.Clear();
            started = false;
            Application.requestedLevel = null;
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.until = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
            routine.frame = frame;
            if (!routines.Contains(routine))
                routines.Add(routine);
        }

        internal static void Call(object target, string methodName, object value = null)
        {
            var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Kept in memory for the life of the process, across level loads.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
        /// <summary>
        /// Nothing is written anywhere in this stub, while Unity's PlayerPrefs.Save writes the
        /// preferences to disk.
        /// </summary>
        public static void Save() { }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool ignoreListenerVolume;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once Play is called, while in Unity it turns false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Application
    {
        public static string loadedLevelName { get; set; } = "";

        /// <summary>
        /// The level last asked for, an index or a name: the host carries the load out after the
        /// current command, as Unity does at the end of the frame.
        /// </summary>
        public static object requestedLevel { get; internal set; }

        public static void LoadLevel(int index) => requestedLevel = index;
        public static void LoadLevel(string name) => requestedLevel = name;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;

        /// <summary>
        /// The host sets an axis as the player's controls would.
        /// </summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }
}
