// Stand-in for Unity: the frame loop (Time, Start/Update/FixedUpdate/LateUpdate, coroutines, Invoke, deferred destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool s_InFixed;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        internal static float s_LevelLoadTime;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Unlike Unity, which smooths this over recent frames, this stub returns the raw scaled
        /// frame time.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Step never reads this value, so a long frame is not clamped here, unlike Unity, which
        /// caps deltaTime at it.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; m_WaitUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntil; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_ReadyFrame;
        internal float m_ReadyTime;
    }

    // Stand-in API: the host and the tests drive frames with Step / Run.
    public static class PlayerLoop
    {
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<(Object obj, float time)> s_TimedDestroy = new List<(Object, float)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static bool s_InEndOfFrame;
        public const float DefaultFrame = 1f / 30f;
        // Stand-in API: the project's Script Execution Order (Unity's Project Settings) by script, here for the Starts of a
        // frame: a script of a higher order starts after the others (0 for a script not named).
        public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        public static void Run(float seconds, float dt = DefaultFrame)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        public static void Step(float dt = DefaultFrame)
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            // Unlike Unity, where this follows wall-clock time, this stub advances it by each
            // step's dt, so WaitForSecondsRealtime waits on simulated time.
            Time.realtimeSinceStartup += dt;
            Time.time += Time.s_DeltaTime;
            Engine.s_Live.RemoveAll(c => c.m_Destroyed);
            Component[] live = Engine.s_Live.ToArray();

            foreach (Component c in live.Where(c => !c.m_Started).OrderBy(c => executionOrder.GetValueOrDefault(c.GetType())))
                if (!c.m_Destroyed && IsActive(c) && Engine.FindMethod(c.GetType(), "Start") != null)
                {
                    c.m_Started = true;
                    Engine.Call(c, "Start");
                }
            live = Engine.s_Live.ToArray();

            Time.s_InFixed = true;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each(live, "FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.s_InFixed = false;

            Physics2D.SendMouseEvents();
            Each(live, "Update");
            RunInvokes();
            RunCoroutines(false);
            Each(live, "LateUpdate");
            Event.current = Event.FromInput();
            Each(live, "OnGUI");
            Event.current = null;
            s_InEndOfFrame = true;
            RunCoroutines(true);
            s_InEndOfFrame = false;

            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
                if (s_TimedDestroy[i].time <= Time.time)
                {
                    s_PendingDestroy.Add(s_TimedDestroy[i].obj);
                    s_TimedDestroy.RemoveAt(i);
                }
            FlushDestroys();
            Input.EndFrame();
            SceneManagement.SceneManager.ProcessPending();
        }

        internal static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) if (!o.m_Destroyed) Engine.DestroyNow(o);
            }
        }

        static bool IsActive(Component c) { return c is Behaviour b ? b.isActiveAndEnabled : c.m_GameObject.activeInHierarchy; }

        static void Each(Component[] live, string method)
        {
            foreach (Component c in live)
            {
                if (c.m_Destroyed || !c.m_Started && Engine.FindMethod(c.GetType(), "Start") != null || !IsActive(c)) continue;
                Engine.Call(c, method);
            }
        }

        internal static void DestroyLater(Object obj, float t) { s_TimedDestroy.Add((obj, Time.time + t)); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.time > Time.time || !s_Invokes.Contains(e)) continue;
                if (e.owner == null) { s_Invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.time += e.repeat; else s_Invokes.Remove(e);
                if (!Engine.Call(e.owner, e.method)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner && which(c)) c.m_Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (endOfFrame != c.m_Wait is WaitForEndOfFrame) continue;
                if (Ready(c)) Advance(c);
            }
            if (!endOfFrame) s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForEndOfFrame _: return true;
                case WaitForSeconds _: return Time.frameCount >= c.m_ReadyFrame && Time.time >= c.m_ReadyTime;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return Time.frameCount >= c.m_ReadyFrame;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                c.m_Wait = y;
                c.m_ReadyFrame = Time.frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w: c.m_ReadyTime = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: if (s_InEndOfFrame) c.m_Wait = null; return;
                    case Coroutine other: if (other.m_Done) continue; return;
                    case AsyncOperation op: if (op.isDone) continue; return;
                    case CustomYieldInstruction custom: if (!custom.keepWaiting) continue; return;
                    case IEnumerator nested: c.m_Stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        // Stand-in API for tests: forget every object, coroutine and timer, and start time from zero.
        public static void Reset()
        {
            foreach (GameObject go in Engine.s_Roots.ToArray()) Engine.DestroyNow(go);
            Engine.s_Roots.Clear();
            Engine.s_Live.Clear();
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            Time.time = Time.unscaledTime = Time.fixedTime = Time.s_LevelLoadTime = 0f;
            Time.timeScale = 1f;
            SceneManagement.SceneManager.Reset();
        }
    }
}
