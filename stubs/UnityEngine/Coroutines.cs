// Stand-in for Unity's coroutine and Invoke scheduler (Unity engine, internal): runs MonoBehaviour coroutines (nested
// IEnumerators inline, yielded Coroutines awaited) and Invoke calls at their points of Engine.Step's frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static long yieldCount;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public bool done;
        }

        internal static void Reset() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; ResumeWaiters(c); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waitingFor = y;
                c.yieldFrame = Engine.frameCount;
                c.yieldOrder = ++yieldCount;
                WaitForSeconds wfs = y as WaitForSeconds;
                c.dueTime = Time.scaledTime + (wfs != null ? wfs.seconds : 0f);
                return;
            }
        }

        // A coroutine that yielded this one goes on as soon as it ends (in the same frame, as in Unity).
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine w in running.ToArray())
                if (!w.done && ReferenceEquals(w.waitingFor, finished) && w.owner != null) Advance(w);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitingFor;
            if (y is WaitForEndOfFrame) return false;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (Engine.frameCount <= c.yieldFrame) return false;
            if (y is WaitForSeconds) return Time.scaledTime + 1e-5 >= c.dueTime;
            return true; // null or anything else: next frame
        }

        static bool Alive(Coroutine c)
        {
            if (c.done) return false;
            if (c.owner == null) { c.done = true; return false; }
            return true;
        }

        // After Update: coroutines waiting for a frame, for seconds, for another coroutine or an AsyncOperation. As Unity's
        // delayed calls, in the order of their due time (a frame's yields: the time they yielded at), then of their yields.
        internal static void RunFrame()
        {
            running.RemoveAll(c => c.done);
            Coroutine[] due = running.ToArray();
            Array.Sort(due, (a, b) => a.dueTime != b.dueTime ? a.dueTime.CompareTo(b.dueTime) : a.yieldOrder.CompareTo(b.yieldOrder));
            foreach (Coroutine c in due)
                if (Alive(c) && Ready(c)) Advance(c);
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
                if (Alive(c) && c.waitingFor is WaitForEndOfFrame) Advance(c);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in running)
                if (ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine)) c.done = true;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, owner)) routine.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.due = Time.scaledTime + time;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.done = true;
        }

        internal static void RunInvokes()
        {
            invokes.RemoveAll(e => e.done || e.owner == null);
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.done || Time.scaledTime + 1e-5 < e.due) continue;
                e.done = true;
                if (e.owner == null) continue;
                if (!Messages.Call(e.owner, e.method))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }
    }
}
