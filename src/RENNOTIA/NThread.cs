/*
 * Runs work on thread-pool threads and hands actions back to the main thread through a locked
 * queue that Update drains each frame. Exceptions thrown by background work are logged, not
 * rethrown.
 */
using System;
using System.Collections.Generic;

namespace RENNOTIA
{
    /// <summary>
    /// 后台线程执行，及转回主线程执行
    /// </summary>
    public class NThread
    {
        static Queue<Action> _main = new Queue<Action>();

        public static void Run(Action ac)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(e =>
            {
                try
                {
                    ac();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            });
        }

        public static void RunOnMainThread(Action ac)
        {
            lock (_main)
            {
                _main.Enqueue(ac);
            }
        }

        /// <summary>
        /// 主线程每帧调用
        /// </summary>
        public static void Update()
        {
            while (true)
            {
                Action ac;
                // The lock is held only while dequeuing, so an action can call RunOnMainThread
                // itself without deadlock, and whatever it enqueues runs in the same Update call.
                lock (_main)
                {
                    if (_main.Count == 0)
                        return;
                    ac = _main.Dequeue();
                }
                ac();
            }
        }
    }
}
