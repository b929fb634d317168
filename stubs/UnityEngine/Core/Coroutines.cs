// Stand-in for Unity's coroutines, yield instructions and MonoBehaviour.Invoke (Unity engine):
// coroutines are stepped once a frame in the engine's phases; invokes fire on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield that keeps the coroutine waiting while keepWaiting is true.</summary>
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

    /// <summary>Waits unscaled time (the stand-in's unscaled clock, one fixed step a frame).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.s_UnscaledTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.s_UnscaledTime < m_Until - 1e-6; }
        }
    }

    /// <summary>A running coroutine: its stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_ReadyFrame;
        internal double m_ResumeTime;
        internal Scheduler.Phase m_Phase;

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        internal enum Phase
        {
            Normal,
            Fixed,
            EndOfFrame
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float rate;
            public bool done;
        }

        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static Phase s_CurrentPhase = Phase.Normal;

        internal static void Clear()
        {
            foreach (Coroutine co in s_Coroutines)
            {
                co.m_Done = true;
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }

        // ---- coroutines ----

        /// <summary>Starts a coroutine: it runs at once up to its first yield, as in Unity.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                // Unity's StartCoroutine throws a NullReferenceException for a null routine; here
                // the error is only logged and null is returned, so the caller goes on.
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Root = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        ResumeWaitersOf(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null && !(yielded is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                Wait(co, yielded);
                return;
            }
        }

        /// <summary>Coroutines waiting for a finished one go on at once, as in Unity.</summary>
        private static void ResumeWaitersOf(Coroutine finished)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && ReferenceEquals(co.m_Wait, finished) && Time.s_FrameCount >= co.m_ReadyFrame && !co.m_Owner.m_Destroyed)
                {
                    co.m_Wait = null;
                    Advance(co);
                }
            }
        }

        private static void Wait(Coroutine co, object yielded)
        {
            co.m_Wait = yielded;
            co.m_Phase = Phase.Normal;
            co.m_ReadyFrame = Time.s_FrameCount + 1;
            if (yielded is WaitForSeconds)
            {
                co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.m_Phase = Phase.EndOfFrame;
                bool pastEndOfFrame = s_CurrentPhase == Phase.EndOfFrame;
                co.m_ReadyFrame = pastEndOfFrame ? Time.s_FrameCount + 1 : Time.s_FrameCount;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                co.m_Phase = Phase.Fixed;
            }
        }

        private static bool IsReady(Coroutine co, Phase phase)
        {
            if (co.m_Phase != phase)
            {
                return false;
            }
            if (Time.s_FrameCount < co.m_ReadyFrame)
            {
                return false;
            }
            object wait = co.m_Wait;
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).m_Done;
            }
            if (wait is CustomYieldInstruction)
            {
                try
                {
                    return !((CustomYieldInstruction)wait).keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return false;
                }
            }
            if (wait is WaitForSeconds)
            {
                return Time.s_Time >= co.m_ResumeTime - 1e-6;
            }
            return true;
        }

        internal static void RunCoroutines(Phase phase)
        {
            s_CurrentPhase = phase;
            try
            {
                foreach (Coroutine co in s_Coroutines.ToArray())
                {
                    if (!co.m_Done && !co.m_Owner.m_Destroyed && IsReady(co, phase))
                    {
                        Advance(co);
                    }
                }
            }
            finally
            {
                s_CurrentPhase = Phase.Normal;
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            if (coroutine != null)
            {
                coroutine.m_Done = true;
                return;
            }
            foreach (Coroutine co in s_Coroutines)
            {
                if (!ReferenceEquals(co.m_Owner, owner))
                {
                    continue;
                }
                if ((routine != null && ReferenceEquals(co.m_Root, routine)) || (methodName != null && co.m_MethodName == methodName))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    co.m_Done = true;
                }
            }
        }

        /// <summary>A destroyed behaviour's coroutines and invokes end.</summary>
        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            CancelInvoke(owner, null);
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            bool repeating = repeatRate >= 0f;
            if (repeating && repeatRate <= 0.00001f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            InvokeEntry entry = new InvokeEntry();
            entry.owner = owner;
            entry.methodName = methodName;
            entry.due = Time.s_Time + delay;
            entry.rate = repeating ? repeatRate : -1f;
            s_Invokes.Add(entry);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (ReferenceEquals(entry.owner, owner) && (methodName == null || entry.methodName == methodName))
                {
                    entry.done = true;
                }
            }
        }

        /// <summary>Calls every invoke that is due by scaled time (also on inactive objects, as in Unity).</summary>
        internal static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (entry.done || entry.owner.m_Destroyed)
                {
                    entry.done = true;
                    continue;
                }
                if (entry.due > Time.s_Time + 1e-6)
                {
                    continue;
                }
                if (entry.rate > 0f)
                {
                    entry.due += entry.rate;
                }
                else
                {
                    entry.done = true;
                }
                MethodInfo method = StandInEngine.FindMethod(entry.owner.GetType(), entry.methodName, null);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.methodName + " couldn't be called.");
                    entry.done = true;
                    continue;
                }
                StandInEngine.Call(method, entry.owner, null);
            }
            s_Invokes.RemoveAll(entry => entry.done);
        }
    }
}
