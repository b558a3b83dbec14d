// Stand-in for the Unity player loop (Unity engine), driven by the host and the tests:
//   Player.Reset(persistentDataPath, resourcesPath = null)  fresh world (objects, scenes, Time, PlayerPrefs, Resources cache)
//   Player.Frame() / Player.Frames(n)                        one frame / n frames of the loop
//   Player.Guard(action)                                     runs it; an exception is logged and the player goes on
// Frame order, as Unity: pending scene operations complete, FixedUpdate (+ WaitForFixedUpdate), Start,
// Update, coroutines (null/numbers, WaitForSeconds, AsyncOperation), LateUpdate, WaitForEndOfFrame,
// then queued Destroy (OnDisable, OnDestroy). Messages are called by name via reflection, private too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the whole simulated world in static lists, so every object, behaviour, coroutine,
    /// queued destroy and pending operation is global to the process until Reset tears down the
    /// roots and clears them. Message methods are looked up by reflection once per type and name
    /// and cached, and a method that is missing is cached as null.
    /// </summary>
    public static class Player
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double time)> s_DestroyQueue = new List<(Object, double)>();
        static readonly List<(AsyncOperation op, int frame, Action done)> s_Operations = new List<(AsyncOperation, int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static bool s_InEndOfFrame;

        static Player()
        {
            Reset(Path.Combine(Path.GetTempPath(), "UnityPlayer"));
        }

        public static void Reset(string persistentDataPath, string resourcesPath = null)
        {
            for (int pass = 0; pass < 4 && s_Roots.Count > 0; pass++)
                foreach (var go in s_Roots.ToArray()) DestroyNow(go);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Operations.Clear();
            Time.Reset();
            Random.Reset();
            Input.Reset();
            Animator.Reset();
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Resources.Reset(resourcesPath);
            SceneManager.Reset();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            // An operation queued in frame F finishes at the start of frame F+1, and its callback
            // runs before isDone turns true; in Unity a load usually spans several frames, and how
            // many varies.
            foreach (var o in s_Operations.Where(o => o.frame < Time.frameCount).ToArray())
            {
                s_Operations.Remove(o);
                o.done?.Invoke();
                Guard(o.op.Complete);
            }
            // FixedUpdate and WaitForFixedUpdate run exactly once per frame here, whereas Unity
            // runs them zero or more times per frame on the fixed time step.
            Each(mb => mb.m_Started, "FixedUpdate");
            Resume(c => c.m_Kind == Coroutine.Kind.Fixed);
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    SendMessage(mb, "Start");
                }
            Each(mb => mb.m_Started, "Update");
            Resume(c => c.m_Kind == Coroutine.Kind.Frame
                || c.m_Kind == Coroutine.Kind.Seconds && Time.s_Time + 1e-6 >= c.m_Until
                || c.m_Kind == Coroutine.Kind.Async && c.m_Op.isDone);
            Animator.Step();
            Each(mb => mb.m_Started, "LateUpdate");
            s_InEndOfFrame = true;
            Resume(c => c.m_Kind == Coroutine.Kind.EndOfFrame);
            s_InEndOfFrame = false;
            foreach (var d in s_DestroyQueue.Where(d => d.time <= Time.s_Time + 1e-6).ToArray())
            {
                s_DestroyQueue.Remove(d);
                if (!d.obj.m_Destroyed) DestroyNow(d.obj);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // Engine callbacks log their exceptions and go on, as in Unity.
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Each(Func<MonoBehaviour, bool> when, string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_OnEnabled && !mb.m_Destroyed && when(mb)) SendMessage(mb, message);
        }

        // ---- world ----
        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
            if (go.m_Scene == 0) go.m_Scene = SceneManager.s_Active;
        }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);
        internal static List<Transform> RootTransforms(Transform t) => s_Roots.Select(g => g.transform).ToList();
        internal static void SetRootOrder(List<Transform> order)
        {
            s_Roots.Clear();
            s_Roots.AddRange(order.Select(t => t.gameObject));
        }
        internal static void DontDestroyOnLoad(GameObject root) => root.m_Scene = SceneManager.DontDestroyOnLoadHandle;
        internal static void DestroyScene(int handle)
        {
            foreach (var go in s_Roots.Where(g => g.m_Scene == handle).ToArray()) DestroyNow(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var root in s_Roots.ToArray())
                foreach (var go in Subtree(root))
                    if (!go.m_Destroyed && !go.m_Destroying) yield return go;
        }
        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.m_Children.ToArray())
                foreach (var g in Subtree(c.m_GameObject)) yield return g;
        }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        // ---- lifecycle ----
        // Brings the lifecycle of go's subtree in line with activeInHierarchy (Awake/OnEnable or OnDisable).
        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.m_ActiveCached)
            {
                go.m_ActiveCached = now;
                foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now && go.m_ActiveCached) Activate(mb);
                    else if (!now) Deactivate(mb);
                }
                if (!now) foreach (var a in go.m_Components.OfType<Animator>()) a.RenewBehaviours();
            }
            foreach (var c in go.transform.m_Children.ToArray()) Refresh(c.m_GameObject);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                SendMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && mb.m_GameObject.m_ActiveCached && !mb.m_Destroyed)
            {
                mb.m_OnEnabled = true;
                SendMessage(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            foreach (var c in mb.m_Coroutines.ToArray()) StopCoroutine(c);
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            SendMessage(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_GameObject.m_ActiveCached || mb.m_Destroyed) return;
            if (mb.m_Enabled) Activate(mb);
            else if (mb.m_OnEnabled)
            {
                mb.m_OnEnabled = false;
                SendMessage(mb, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj, float t) => s_DestroyQueue.Add((obj, Time.s_Time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Destroying) return;
            if (obj is GameObject go)
            {
                var tree = Subtree(go).ToList();
                foreach (var g in tree) g.m_Destroying = true;
                foreach (var g in tree)
                    foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray()) DestroyBehaviour(mb);
                var p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                else s_Roots.Remove(go);
                foreach (var g in tree)
                {
                    g.m_Destroyed = true;
                    g.m_ActiveCached = false;
                    foreach (var c in g.m_Components) c.m_Destroyed = true;
                }
            }
            else if (obj is MonoBehaviour mb)
            {
                mb.m_Destroying = true;
                DestroyBehaviour(mb);
                mb.m_Destroyed = true;
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else obj.m_Destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            Deactivate(mb);
            if (mb.m_Awoken) SendMessage(mb, "OnDestroy");
            s_Behaviours.Remove(mb);
        }

        internal static void SendMessage(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!s_Messages.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                s_Messages[key] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, null) is IEnumerator routine && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine waiter)
        {
            var c = new Coroutine { m_Routine = routine, m_Owner = owner };
            if (waiter != null) c.m_Waiters.Add(waiter);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null || c.m_Done) return;
            c.m_Done = true;
            c.m_Owner.m_Coroutines.Remove(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (c.m_Owner.m_Destroyed || c.m_Owner.m_Destroying) StopCoroutine(c);
                else if (!c.m_Done && c.m_Frame <= Time.frameCount && ready(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            object y;
            try
            {
                if (!c.m_Routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                y = c.m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            if (c.m_Done) return;
            c.m_Kind = Coroutine.Kind.Frame;
            c.m_Frame = Time.frameCount + 1;
            switch (y)
            {
                case WaitForSeconds w:
                    c.m_Kind = Coroutine.Kind.Seconds;
                    c.m_Until = Time.s_Time + w.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.m_Kind = Coroutine.Kind.EndOfFrame;
                    if (!s_InEndOfFrame) c.m_Frame = Time.frameCount;
                    break;
                case WaitForFixedUpdate _:
                    c.m_Kind = Coroutine.Kind.Fixed;
                    break;
                case Coroutine other:
                    if (!other.m_Done)
                    {
                        c.m_Kind = Coroutine.Kind.Waiting;
                        other.m_Waiters.Add(c);
                    }
                    break;
                case AsyncOperation op:
                    c.m_Kind = Coroutine.Kind.Async;
                    c.m_Op = op;
                    break;
                case IEnumerator nested:
                    c.m_Kind = Coroutine.Kind.Waiting;
                    StartCoroutine(c.m_Owner, nested, c);
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            StopCoroutine(c);
            foreach (var w in c.m_Waiters)
                if (!w.m_Done && w.m_Kind == Coroutine.Kind.Waiting) Step(w);
        }

        internal static AsyncOperation Operation(Action done)
        {
            var op = new AsyncOperation();
            s_Operations.Add((op, Time.frameCount, done));
            return op;
        }
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_Unscaled;
        /// <summary>
        /// realtimeSinceStartup is the simulated unscaled clock, so it advances only when Frame
        /// runs, not with wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        /// <summary>
        /// fixedTime is the ordinary scaled clock, not Unity's value that moves in fixedDeltaTime
        /// steps.
        /// </summary>
        public static float fixedTime => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        // The step each frame moves the clock by.
        const float Step = 1f / 60;

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }

        internal static void Advance()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s of unscaled time, whatever the host does, so after
            // 60 frames at timeScale 0.5, time is 0.5 and unscaledTime is 1; Unity measures real
            // elapsed time instead.
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            s_Unscaled += unscaledDeltaTime;
            s_Time += deltaTime;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Kind { Frame, Seconds, EndOfFrame, Fixed, Waiting, Async }
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal Kind m_Kind;
        internal int m_Frame;
        internal double m_Until;
        internal AsyncOperation m_Op;
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// progress jumps from 0 to 1, unlike Unity, which reports intermediate values while an
        /// operation runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;

        internal void Complete() => isDone = true;
    }
}
