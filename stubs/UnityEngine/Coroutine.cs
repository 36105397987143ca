// Stand-in for Unity's Coroutine and WaitForSeconds (UnityEngine): a coroutine runs its first step at once,
// runs a yielded IEnumerator to its end first, and waits a frame on null, game time on WaitForSeconds,
// until a WWW is done or until a yielded Coroutine ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _waitFrame;
        private double _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
            // The compiler names the iterator class "<MethodName>d__12".
            var typeName = routine.GetType().Name;
            int start = typeName.IndexOf('<'), end = typeName.IndexOf('>');
            methodName = start >= 0 && end > start ? typeName.Substring(start + 1, end - start - 1) : typeName;
        }

        internal bool Ready => UnityHost.frameCount > _waitFrame && (_wait is WaitForSeconds ? Time.now >= _until - 1e-6
            : _wait is WWW www ? www.isDone : !(_wait is Coroutine inner) || inner.done);

        internal void Step()
        {
            while (!done && _stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    done = true;
                    return;
                }
                if (!moved)
                    _stack.Pop();
                else if (top.Current is IEnumerator nested)
                    _stack.Push(nested);
                else
                {
                    _wait = top.Current;
                    _waitFrame = UnityHost.frameCount;
                    _until = Time.now + ((_wait as WaitForSeconds)?.seconds ?? 0f);
                    return;
                }
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
