// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1f : 0f;
    }

    /// <summary>A running coroutine: a stack of enumerators, stepped by the engine each frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        /// <summary>Runs until the next yield that must wait; phase says which wait point the engine is at.</summary>
        internal void Step(string phase)
        {
            if (done) return;
            if (!Ready(phase)) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = y ?? "frame";
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y is CustomYieldInstruction c && !c.keepWaiting) { waitingFor = "frame"; }
                return;
            }
            done = true;
        }

        bool Ready(string phase)
        {
            if (waitingFor == null) return true;
            if (phase == "update" && Time.frameCount <= yieldFrame) return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return phase == "end";
                case WaitForFixedUpdate _: return phase == "fixed";
                case WaitForSeconds _: return phase == "update" && Time.time >= resumeAt;
                case CustomYieldInstruction c: return phase == "update" && !c.keepWaiting;
                case Coroutine other: return phase == "update" && other.done;
                case AsyncOperation op: return phase == "update" && op.isDone;
                default: return phase == "update";
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] readonly List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step("start");
            return c;
        }
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Flags).Invoke(this, null));
        public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.stack.Contains(routine)) StopCoroutine(c);
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) StopCoroutine(c); }

        internal void StepCoroutines(string phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!go.activeInHierarchy || destroyed) break;
                c.Step(phase);
                if (c.done) coroutines.Remove(c);
            }
        }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => invokes.Exists(i => i.method == methodName);

        internal void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var (method, at, repeat) = invokes[i];
                if (Time.time < at) continue;
                if (repeat > 0f) invokes[i] = (method, at + repeat, repeat); else invokes.RemoveAt(i--);
                Engine.Invoke(this, method);
            }
        }

        public static void print(object message) => Debug.Log(message);
    }
}
