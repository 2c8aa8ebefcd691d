// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation, and the stepping the engine does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    /// <summary>Loads here finish at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators run as sub-coroutines) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal double mWaitUntil;
        internal int mYieldFrame;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner; mRoot = routine;
            mStack.Push(routine);
        }

        /// <summary>Runs the iterators until one yields something to wait for, or all end.</summary>
        internal void Run()
        {
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(true);
                    return;
                }
                if (mDone) return;
                if (!moved)
                {
                    mStack.Pop();
                    if (mStack.Count == 0) { Finish(true); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { mStack.Push((IEnumerator)y); continue; }
                mWait = y;
                mYieldFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) mWaitUntil = Time.sTime + ws.mSeconds;
                return;
            }
        }

        internal bool Ready()
        {
            if (Time.frameCount <= mYieldFrame) return false;
            object w = mWait;
            if (w is WaitForSeconds) return Time.sTime >= mWaitUntil - 1e-6;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).mDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        /// <summary>Ends this coroutine; a normal end resumes at once the coroutines that wait for it.</summary>
        internal void Finish(bool resumeWaiters)
        {
            if (mDone) return;
            mDone = true;
            mStack.Clear();
            Engine.sCoroutines.Remove(this);
            if (!resumeWaiters) return;
            foreach (Coroutine c in Engine.sCoroutines.ToArray())
            {
                if (!c.mDone && ReferenceEquals(c.mWait, this))
                {
                    c.mWait = null;
                    c.Run();
                }
            }
        }
    }
}
