// Stand-in for Unity's coroutines, yield instructions and Time (Unity engine, not available here): run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Yield instructions are plain data: each Coroutine keeps a stack of nested enumerators and
    /// its current wait, which EngineLoop polls with Ready and resumes with Advance, all timed by a
    /// Time clock that moves only when frames are stepped.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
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

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < _until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _done;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool isDone { get { return _done; } }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            _done = true; progress = 1f;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _waitUntil;
        internal bool Finished;
        internal int LastFrame = -1;
        internal bool WaitsEndOfFrame { get { return _wait is WaitForEndOfFrame; } }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner; Routine = routine;
            MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            _stack.Push(routine);
        }

        internal bool Ready()
        {
            if (_wait == null) return true;
            if (_wait is WaitForSeconds) return Time.time >= _waitUntil;
            if (_wait is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (_wait is AsyncOperation op) return op.isDone;
            if (_wait is Coroutine co) return co.Finished;
            // WaitForFixedUpdate lands here and resumes in the next ordinary pass; Unity resumes
            // it after the next FixedUpdate.
            return true;
        }

        internal void Advance()
        {
            LastFrame = Time.frameCount;
            while (!Finished)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { EngineLoop.Report(ex); Stop(); return; }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { _stack.Push(nested); continue; }
                _wait = y;
                if (y is WaitForSeconds ws) _waitUntil = Time.time + ws.seconds;
                if (y is Coroutine co && co.Finished) continue;
                return;
            }
        }

        internal void Stop()
        {
            Finished = true;
            Owner.coroutines.Remove(this);
            EngineLoop.Unlist(this);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Not smoothed: Unity averages recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_levelStart; } }
        /// <summary>
        /// Moves only as frames are stepped, not with the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        private static float s_levelStart;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }

        internal static void LevelLoaded() { s_levelStart = time; }
        internal static void ResetState() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; frameCount = 0; s_levelStart = 0f; }
    }
}
