// Stand-in of the Unity engine (not rebuilt): coroutines and what they yield (null, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, WaitWhile, CustomYieldInstruction, a nested
// IEnumerator or Coroutine, an AsyncOperation), resumed by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each coroutine keeps a stack of enumerators, and Start runs it at once up to its first
    /// yield. A yielded IEnumerator, CustomYieldInstruction included, runs inline on top of the
    /// stack; any other value is stored as the wait that ResumeWaiting or ResumeEndOfFrame checks.
    /// When the root enumerator ends, any coroutine that yielded this one resumes at once. A
    /// coroutine also ends if it throws, if its owner is destroyed, or if Stop picks it.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits while keepWaiting holds; being an IEnumerator, a coroutine runs it as a nested one.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitUntil;
        public WaitForSecondsRealtime(float time) { waitUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            running.Remove(c);
        }

        // Runs the coroutine up to its next yield, and notes what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); ResumeWaitersOf(c); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                c.resumeFrame = Time.frameCount + 1;
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.resumeTime = Time.time + wait.seconds;
                return;
            }
        }

        // A coroutine that yielded another goes on as soon as that one ends.
        static void ResumeWaitersOf(Coroutine ended)
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && c.waitingFor == ended) Advance(c);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitingFor;
            if (y is WaitForEndOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeTime;
            Coroutine other = y as Coroutine;
            if (other != null) return other.done;
            AsyncOperation op = y as AsyncOperation;
            if (op != null) return op.isDone;
            return Time.frameCount >= c.resumeFrame;
        }

        // After Update: every coroutine whose wait is over goes on.
        internal static void ResumeWaiting()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && Ready(c)) Advance(c);
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && c.waitingFor is WaitForEndOfFrame) Advance(c);
        }
    }
}
