// Stand-in for the Unity engine: coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation), resumed once a frame in start order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntil;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone starts true and nothing here ever sets it false for a plain AsyncOperation, so
        /// yielding one resumes on the next frame; in Unity it stays false until the real load or
        /// request has finished.
        /// </summary>
        public virtual bool isDone { get; internal set; } = true;
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name
                    + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine Start(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MethodInfo m = EngineLoop.FindMethod(owner.GetType(), methodName, hasValue ? 1 : 0)
                ?? EngineLoop.FindMethod(owner.GetType(), methodName, hasValue ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.LogException(e.InnerException);
                return null;
            }
            return Start(owner, routine, methodName);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner) && !c.done && match(c))
                {
                    c.done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
        }

        // Resumes each coroutine whose wait is over, in the order they last yielded (a coroutine started inside
        // another yields before it and so runs before it the next frame); started this frame ones wait for the next.
        internal static void RunFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c))
                {
                    Advance(c);
                    running.Remove(c);
                    running.Add(c);
                }
            }
            running.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.waitFrame)
            {
                return false;
            }
            object w = c.waitFor;
            if (w is WaitForSeconds)
            {
                return Time.time >= c.waitUntil;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            // Any other yield, WaitForEndOfFrame and WaitForFixedUpdate included, resumes on the
            // next frame during RunFrame after Update; in Unity WaitForEndOfFrame resumes at the
            // end of the same frame and WaitForFixedUpdate after the next fixed step.
            return true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    return;
                }
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    EngineLoop.LogException(ex);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds wait)
                {
                    c.waitUntil = Time.time + wait.seconds;
                }
                return;
            }
        }
    }
}
