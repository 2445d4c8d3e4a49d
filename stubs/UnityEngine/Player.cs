// Stand-in for the Unity player loop (Player is not a Unity API: it is the host that runs frames),
// with UnityEngine.Time, Application, Debug and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double s_Time, s_FixedTime, s_RealTime;
        internal static bool s_InFixedStep;
        internal static bool s_Quit;

        /// <summary>Runs one frame of 1/60 s of unscaled time.</summary>
        public static void Frame()
        {
            ForEach(b => !b.m_Started, b => { b.m_Started = true; Send(b, "Start"); });

            s_RealTime += 1.0 / 60.0;
            Time.frameCount++;
            Time.deltaTime = (float)(1.0 / 60.0 * Time.timeScale);
            s_Time += Time.deltaTime;
            while (s_FixedTime + Time.fixedDeltaTime <= s_Time + 1e-6)
            {
                s_FixedTime += Time.fixedDeltaTime;
                s_InFixedStep = true;
                ForEach(b => b.m_Started, b => Send(b, "FixedUpdate"));
                Physics.Simulate(Time.fixedDeltaTime);
                s_InFixedStep = false;
            }

            // Coroutines resume here, before any Update, whereas Unity resumes a coroutine that
            // yielded null or whose WaitForSeconds has run out after all Update calls and before
            // LateUpdate.
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (s_Time >= co.m_ResumeAt)
                    Step(co);

            ForEach(b => b.m_Started, b => Send(b, "Update"));
            ForEach(b => b.m_Started, b => Send(b, "LateUpdate"));

            foreach (var pending in s_PendingDestroys.ToArray())
            {
                if (pending.Value <= s_Time + 1e-6)
                {
                    s_PendingDestroys.Remove(pending);
                    Object.DestroyImmediate(pending.Key);
                }
            }
        }

        /// <summary>Runs frames until Application.Quit is called.</summary>
        public static void Run()
        {
            while (!s_Quit)
                Frame();
        }

        /// <summary>For tests: empties the scene and resets time, the quit flag and the saved prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_Scene.ToArray())
                go.DestroyHierarchy();
            GameObject.s_Scene.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_PendingDestroys.Clear();
            s_Time = s_FixedTime = s_RealTime = 0;
            s_Quit = false;
            Time.timeScale = 1.0f;
            Time.deltaTime = 0.0f;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        static void ForEach(Func<Behaviour, bool> filter, Action<Behaviour> action)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.isActiveAndEnabled && filter(b))
                    action(b);
        }

        internal static void Step(Coroutine co)
        {
            if (!co.m_Owner.isActiveAndEnabled || !co.m_Routine.MoveNext())
            {
                s_Coroutines.Remove(co);
                return;
            }
            var wait = co.m_Routine.Current as WaitForSeconds;
            // Any yielded value other than WaitForSeconds, such as a nested coroutine,
            // WaitForFixedUpdate or WaitForEndOfFrame, resumes on the first frame whose scaled
            // time has moved past now, unlike Unity, which waits for the nested coroutine to end
            // or for that point in the frame; with timeScale 0 the scaled time stands still, so
            // even a yield of null stalls, where Unity resumes it every frame.
            co.m_ResumeAt = s_Time + (wait != null ? wait.m_Seconds : 1e-9);
        }

        /// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
        internal static object Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!s_Methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length <= args.Length)
                            method = m;
                s_Methods[(type, message)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b)
                    Refresh(b);
            foreach (Transform child in go.transform.m_Children.ToArray())
                Refresh(child.gameObject);
        }

        /// <summary>Sends Awake, OnEnable or OnDisable where a behaviour's state in the scene changed.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.m_Destroyed || !b.m_GameObject.m_InScene || !(b is MonoBehaviour))
                return;
            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                // A behaviour takes part in the loop from its Awake on, as nothing inactive runs.
                s_Behaviours.Add(b);
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            bool enable = active && b.m_Enabled && !b.m_Destroyed;
            if (enable == b.m_OnEnableSent)
                return;
            b.m_OnEnableSent = enable;
            Send(b, enable ? "OnEnable" : "OnDisable");
            if (!enable)
                s_Coroutines.RemoveAll(co => co.m_Owner == b);
        }

        internal static void Kill(Behaviour b)
        {
            if (b.m_OnEnableSent)
            {
                b.m_OnEnableSent = false;
                Send(b, "OnDisable");
            }
            if (b.m_Awoken)
                Send(b, "OnDestroy");
            b.m_Destroyed = true;
            s_Behaviours.Remove(b);
            s_Coroutines.RemoveAll(co => co.m_Owner == b);
        }
    }

    public static class Time
    {
        static float s_DeltaTime;

        public static float deltaTime
        {
            get { return Player.s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
            internal set { s_DeltaTime = value; }
        }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1.0f;
        public static float time { get { return (float)(Player.s_InFixedStep ? Player.s_FixedTime : Player.s_Time); } }
        public static float fixedTime { get { return (float)Player.s_FixedTime; } }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static void Quit() { Player.s_Quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public enum KeyCode { None = 0, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        /// <summary>
        /// Reports only keys held through SetKey; Unity's GetKey reads the keyboard.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }

        /// <summary>For the host: holds a key down or lets it go.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_Keys.Add(key);
            else
                s_Keys.Remove(key);
        }
    }
}
