// Stand-in for Unity's coroutine types: Coroutine, WaitForSeconds, AsyncOperation (not the engine; just enough for the game's scripts to run).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Set only by EngineHost's scene-load loop, which counts frames; Unity reports the real
        /// state of the loading work.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // Runs on the frame loop: a nested IEnumerator runs inside it at once; anything else it
    // yields is waited for, at least until the next frame.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float resumeTime;
        int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (Time.frameCount < resumeFrame)
                {
                    return false;
                }
                if (wait is WaitForSeconds)
                {
                    return Time.time >= resumeTime;
                }
                if (wait is Coroutine)
                {
                    return ((Coroutine)wait).done;
                }
                if (wait is AsyncOperation)
                {
                    return ((AsyncOperation)wait).isDone;
                }
                if (wait is WWW)
                {
                    return ((WWW)wait).isDone;
                }
                return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e, owner);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                    continue;
                }
                wait = top.Current;
                resumeFrame = Time.frameCount + 1;
                if (wait is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)wait).seconds;
                }
                return;
            }
        }
    }
}
