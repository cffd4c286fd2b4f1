// Stand-in for Unity's coroutines and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal bool Done;
        private bool _atEndOfFrame;
        private int _resumeFrame;
        private float _wakeTime;
        private Coroutine _waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (Done) return false;
            if (_waitingOn != null) return _waitingOn.Done;
            return _atEndOfFrame == endOfFramePhase && Time.frameCount >= _resumeFrame && Time.time >= _wakeTime;
        }

        internal void Step()
        {
            _waitingOn = null;
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = current as Coroutine;
                _atEndOfFrame = current is WaitForEndOfFrame;
                _resumeFrame = _atEndOfFrame && !EngineLoop.InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                _wakeTime = current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
                return;
            }
        }
    }
}
