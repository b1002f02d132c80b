// Stand-in for the Unity engine: coroutines, Invoke / InvokeRepeating, and the synchronization
// context that runs `await` continuations on the frame loop. Leaves out WaitForEndOfFrame,
// WaitForFixedUpdate, WaitUntil / WaitWhile and custom yield instructions (the game uses none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unlike Unity, where this class derives from CustomYieldInstruction and so has keepWaiting
    /// and MoveNext, here it is a plain class with only waitTime. The scheduler recognises it by
    /// its type when a coroutine yields it.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int frame;
        internal double until = double.NegativeInfinity;
        internal bool realtime;
        internal Coroutine waitingOn;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        private sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double time;
            internal float repeat;
            internal bool cancelled;
        }

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static bool CanStart(MonoBehaviour owner)
        {
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return false;
            }
            return true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !CanStart(owner))
            {
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = methodName;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineCore.Report(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object current = co.routine.Current;
            co.frame = Time.frameCount;
            co.until = double.NegativeInfinity;
            co.realtime = false;
            co.waitingOn = null;
            if (current is WaitForSeconds w)
            {
                co.until = Time.timeD + w.seconds;
            }
            else if (current is WaitForSecondsRealtime r)
            {
                co.until = Time.unscaledTimeD + r.waitTime;
                co.realtime = true;
            }
            else if (current is Coroutine other)
            {
                Wait(co, other);
            }
            else if (current is IEnumerator nested)
            {
                Wait(co, Start(co.owner, nested, null));
            }
        }

        private static void Wait(Coroutine co, Coroutine other)
        {
            if (other != null && !other.done)
            {
                co.waitingOn = other;
                other.waiters.Add(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiter in co.waiters.ToArray())
            {
                if (!waiter.done && waiter.waitingOn == co)
                {
                    waiter.waitingOn = null;
                    Advance(waiter);
                }
            }
            co.waiters.Clear();
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitingOn != null || co.frame >= Time.frameCount)
                {
                    continue;
                }
                double now = co.realtime ? Time.unscaledTimeD : Time.timeD;
                if (now + 1e-7 >= co.until)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co.owner == owner)
            {
                co.done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && co.methodName == methodName)
                {
                    co.done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // The behaviour is destroyed: its coroutines and invokes end.
        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            CancelInvoke(owner, null);
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), name, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.name = name;
            e.time = Time.timeD + time;
            e.repeat = repeat;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                {
                    e.cancelled = true;
                }
            }
        }

        // Due invokes in order of their time; they fire on disabled behaviours but not on
        // inactive objects (a one-shot that comes due there is dropped).
        internal static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(e => !e.cancelled && e.time <= Time.timeD + 1e-7);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (InvokeEntry e in due)
            {
                while (!e.cancelled && e.time <= Time.timeD + 1e-7)
                {
                    if (e.owner.destroyed)
                    {
                        e.cancelled = true;
                        break;
                    }
                    if (e.repeat > 0f)
                    {
                        e.time += e.repeat;
                    }
                    else
                    {
                        e.cancelled = true;
                    }
                    if (e.owner.go.activeInHierarchy)
                    {
                        Messages.Invoke(e.owner, Messages.Find(e.owner.GetType(), e.name, 0), null);
                    }
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void Clear()
        {
            coroutines.Clear();
            invokes.Clear();
        }
    }

    // Runs the continuations posted to it (awaits resumed from other threads, async void
    // exceptions) when the frame loop drains it.
    internal sealed class FrameContext : SynchronizationContext
    {
        private static readonly FrameContext instance = new FrameContext();
        private static readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        internal static void Install()
        {
            if (Current != instance)
            {
                SetSynchronizationContext(instance);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        /// <summary>
        /// The callback runs at once on whichever thread calls Send. Unity's context only does that
        /// on the main thread; from any other thread it queues the callback for the main thread and
        /// blocks until it has run.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        internal static void Drain()
        {
            int count;
            lock (queue)
            {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (queue)
                {
                    item = queue.Dequeue();
                }
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception e)
                {
                    EngineCore.Report(e);
                }
            }
        }

        internal static void Clear()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }
    }
}
