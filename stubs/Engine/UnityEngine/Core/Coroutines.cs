// Stand-in for the engine's coroutine scheduler, yield instructions, Invoke timers and script message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Waited on like yield null, so the coroutine resumes after the next frame's Update, while
    /// Unity resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Derives from YieldInstruction here, which Unity's CustomYieldInstruction does not;
    /// Coroutines.Step reads keepWaiting through KeepWaiting, and Advance keeps it off the
    /// nested-iterator stack.
    /// </summary>
    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        internal override bool KeepWaiting => keepWaiting;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Jumps from 0 to 1 at Finish, while Unity's progress passes through values in between.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// A handler added after Finish is never called, while Unity calls a handler added after
        /// completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal override bool KeepWaiting => !isDone;

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal string MethodName;
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal override bool KeepWaiting => !done;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine(owner, routine) { MethodName = MethodNameOf(routine) };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            running.Add(c);
            Advance(c);
            return c;
        }

        private static string MethodNameOf(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner && match(c)) Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || !running.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.yieldFrame >= Time.frameCount) continue;
                bool wait = c.waitingOn switch
                {
                    WaitForSeconds _ => Time.time + 1e-5f < c.resumeAt,
                    YieldInstruction y => y.KeepWaiting,
                    _ => false
                };
                if (!wait) Advance(c);
            }
        }
    }

    internal static class Invoker
    {
        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
        }

        private static readonly List<Timer> timers = new List<Timer>();

        internal static void Clear() => timers.Clear();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Exists(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        internal static void Step()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.owner.destroyed)
                {
                    timers.Remove(t);
                    continue;
                }
                if (Time.time + 1e-5f < t.at || !timers.Contains(t)) continue;
                if (t.rate > 0f) t.at += t.rate;
                else timers.Remove(t);
                Messages.Call(t.owner, t.method);
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsAbstract)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            return cache[(type, name)] = m;
        }

        internal static bool Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }
    }
}
