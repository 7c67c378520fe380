/*
 * Wraps a Queue<T> so that every operation runs under one private lock, which lets several threads
 * share it.
 */
using System.Collections.Generic;

namespace Aio
{
    internal sealed class ConcurrentQueue<T>
    {
        /// <summary>
        /// Returns false with the default value when the queue is empty, rather than throwing as
        /// Queue&lt;T&gt;.Dequeue does.
        /// </summary>
        public bool TryDequeue(out T item)
        {
            lock (_obj)
            {
                if (_inner.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _inner.Dequeue();
                return true;
            }
        }

        public void Enqueue(T item)
        {
            lock (_obj)
                _inner.Enqueue(item);
        }

        public int Count
        {
            get
            {
                lock (_obj)
                    return _inner.Count;
            }
        }

        public void Clear()
        {
            lock (_obj)
                _inner.Clear();
        }

        private readonly Queue<T> _inner = new Queue<T>();
        private readonly object _obj = new object();
    }
}
