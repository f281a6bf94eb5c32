using System;
using System.Collections.Generic;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 线程安全的队列：生产者在任意线程入队，工作线程出队。
    /// Dequeue on an empty queue gives default(T) instead of throwing, so a Clear from another
    /// thread between Count and Dequeue does no harm.
    /// </summary>
    public class CThreadSafeQueue<T>
    {
        protected LinkedList<T> items = new LinkedList<T>();

        public int Count
        {
            get
            {
                lock (items)
                {
                    return items.Count;
                }
            }
        }

        /// <summary>
        /// 入队到队尾
        /// </summary>
        public void Enqueue(T item)
        {
            lock (items)
            {
                items.AddLast(item);
            }
        }

        /// <summary>
        /// 插到队头，下一次出队就是它
        /// </summary>
        public void EnqueueHead(T item)
        {
            lock (items)
            {
                items.AddFirst(item);
            }
        }

        public T Dequeue()
        {
            lock (items)
            {
                if (items.Count <= 0)
                    return default(T);
                T item = items.First.Value;
                items.RemoveFirst();
                return item;
            }
        }

        public void Clear()
        {
            lock (items)
            {
                items.Clear();
            }
        }
    }
}
