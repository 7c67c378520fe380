/*
 * Runs queued actions on thread pool threads, with no more than a fixed number running at once.
 * Init creates a group with a limit of two and starts a timer. The timer's callback runs on a pool
 * thread, first after one second and then every 50 ms. Each tick calls Update, which hands queued
 * actions to new workers until the worker count reaches the limit. RunIO only enqueues, so an
 * action waits until the next tick at most, and a worker keeps draining the shared queue before it
 * counts itself free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA
{
    /// <summary>
    /// 线程类
    /// 只要与UI及类无关，无需在线程调用前取主线程数据
    /// </summary>
    public class NL_Thread
    {
        static System.Threading.Timer _timer;
        public static NL_ThreadGroup _ioThread;
        public static void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
                _ioThread.Dispose();
                _ioThread = null;
            }
        }
        public static void Init()
        {
            _ioThread = new NL_ThreadGroup(2);//* 内存线程
            _timer = new System.Threading.Timer(Timer_Run, null, 1000, 50);
        }
        private static void Timer_Run(object e)
        {
            // A tick already running when Dispose clears the group reads null here.
            _ioThread?.Update();
        }
        /// <summary>
        /// 使用内存线程管理
        /// </summary>
        /// <param name="ac"></param>
        public static void RunIO(Action ac)
        {
            // Before Init or after Dispose the group is null, so the action is dropped without
            // running.
            if (_ioThread == null) return;
            _ioThread.Run(ac);
        }
    }
    /// <summary>
    /// 线程控制
    /// </summary>
    public class NL_ThreadGroup
    {
        private int _numThreads;//已有线程数
        public int _maxThreads = 1;//最大线程数
        private Queue<Action> _actions = new Queue<Action>();
        public NL_ThreadGroup(int maxThreadNum)
        {
            _maxThreads = maxThreadNum;
        }
        public void Dispose()
        {
            lock (_actions)
            {
                _actions.Clear();
            }
        }
        public void Update()
        {
            // With five actions queued and a limit of two, one tick starts two workers and stops;
            // those two workers then run all five between them.
            while (_actions.Count > 0 && _numThreads < _maxThreads)
            {
                Action a = GetData();
                if (a == null) break;
                // The count is raised before the work item is queued, so the loop condition sees
                // the new worker at once and cannot start more than the limit.
                System.Threading.Interlocked.Increment(ref _numThreads);
                System.Threading.ThreadPool.QueueUserWorkItem(RunAction, a);
            }
        }
        private Action GetData()
        {
            lock (_actions)
            {
                if (_actions.Count == 0) return null;
                return _actions.Dequeue();
            }
        }
        public void Run(Action a)
        {
            lock (_actions)
            {
                _actions.Enqueue(a);
            }
        }
        private void RunAction(object action)
        {
            try
            {
                Action a = (Action)action;
                a();
                a = GetData();
                while (a != null)
                {
                    a();
                    a = GetData();//这样做是为了保证线程用完了，再回收
                }
            }
            catch (Exception ex)
            {
                // An exception ends this worker's draining loop, and the actions still queued wait
                // for a later tick to get a new worker; it is logged only when NDebug._enable is
                // set.
                if (NDebug._enable)
                    Debug.LogError(ex.ToString());
            }
            finally
            {
                // Decrementing in finally frees the slot whether or not the action threw.
                System.Threading.Interlocked.Decrement(ref _numThreads);
            }
        }
    }
}
