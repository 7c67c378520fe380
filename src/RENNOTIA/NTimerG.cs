/*
 * Schedules callbacks against Time.unscaledTime, so Time.timeScale does not affect them. Tasks
 * live in _timerGs, sorted by ascending _nextTime. The Add and Run methods take an item from a
 * static pool shared by all instances, set its first due time and insert it in order. Update,
 * called each frame, walks from the front: it drops flagged items, runs each due item, then
 * reinserts it or recycles it once its count runs out. It returns at the first item not yet due.
 * Items with autoRecycle false are never pooled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA
{
    /// <summary>
    /// 用于轻量级的计时器，只有 名称，守护方法，执行次数等基础功能
    /// </summary>
    public class NTimerG
    {

        /// <summary>
        /// One scheduled task, reused through the pool; once recycled, the same object can be
        /// handed out for another task.
        /// </summary>
        public class NTimerGDate
        {
            public float _firstTime;
            /// <summary>
            /// 间隔时间
            /// </summary>
            public float _interval;
            /// <summary>
            /// 执行次数 正数为执行次数，负数为无限执行
            /// </summary>
            public int _runCount;
            public Action<NTimerGDate> _runFn;

            /// <summary>
            /// Absolute unscaledTime of the next run; Update's early return relies on _timerGs
            /// staying sorted by this value.
            /// </summary>
            public float _nextTime;
            /// <summary>
            /// 在调用接口后，将不会影响列表，会在第二次执行时才清除
            /// </summary>
            public bool isRemove;

            public object _ex;
            /// <summary>
            /// 是否自动回收，如果设为 false 请在需要时手动回收
            /// </summary>
            public bool autoRecycle = true;

            /// <summary>
            /// Restores the field values of a new item; GetItem calls it before handing out a
            /// pooled one.
            /// </summary>
            public void Init()
            {
                _firstTime = 0;
                _interval = 0;
                _runCount = 0;
                _runFn = null;
                _nextTime = 0;
                isRemove = false;
                autoRecycle = true;
                _ex = null;
            }
        }


        /// <summary>
        /// 计时任务
        /// </summary>
        public List<NTimerGDate> _timerGs = new List<NTimerGDate>();
        /// <summary>
        /// Shared by every NTimerG and touched only under lock.
        /// </summary>
        static Queue<NTimerGDate> _cache_ds = new Queue<NTimerGDate>();

        private NTimerGDate _temp;
        private int _i;

        /// <summary>
        /// 启动后会自动回收，不要保存为变量使用
        /// </summary>
        /// <param name="time"></param>
        /// <param name="runFn"></param>
        public void RunDelay(float time, Action<NTimerGDate> runFn)
        {
            // _firstTime -1 makes Add use _interval as the first delay, and runCount 1 recycles
            // the item after its single run.
            NTimerGDate _nTimerGDate = GetItem();
            _nTimerGDate._interval = time;
            _nTimerGDate._runCount = 1;
            _nTimerGDate._runFn = runFn;
            _nTimerGDate._firstTime = -1;

            Add(_nTimerGDate);

        }

        public NTimerGDate RunDelay_My(float time, Action<NTimerGDate> runFn)
        {
            var _nTimerGDate = GetItem();
            _nTimerGDate._interval = time;
            _nTimerGDate._runCount = 1;
            _nTimerGDate._runFn = runFn;
            _nTimerGDate._firstTime = -1;
            // With autoRecycle false, RecycleItem never pools this item, so the returned reference
            // is not reused for another task.
            _nTimerGDate.autoRecycle = false;

            Add(_nTimerGDate);
            return _nTimerGDate;
        }

        public void Run(float interval, int runCount, Action<NTimerGDate> runFn, float firstInterval)
        {
            NTimerGDate _nTimerGDate = GetItem();
            _nTimerGDate._interval = interval;
            _nTimerGDate._runCount = runCount;
            _nTimerGDate._runFn = runFn;
            // A negative firstInterval makes the first delay equal the interval; a runCount of
            // zero or less repeats without end.
            _nTimerGDate._firstTime = firstInterval;
            Add(_nTimerGDate);

        }
        public NTimerGDate Run_My(float interval, int runCount, Action<NTimerGDate> runFn, float firstInterval)
        {
            NTimerGDate _nTimerGDate = GetItem();
            _nTimerGDate._interval = interval;
            _nTimerGDate._runCount = runCount;
            _nTimerGDate._runFn = runFn;
            _nTimerGDate._firstTime = firstInterval;
            _nTimerGDate.autoRecycle = false;
            Add(_nTimerGDate);
            return _nTimerGDate;
        }

        public NTimerGDate Add(float interval, int runCount, Action<NTimerGDate> runFn, float firstInterval)
        {
            NTimerGDate _nTimerGDate = GetItem();
            _nTimerGDate._interval = interval;
            _nTimerGDate._runCount = runCount;
            _nTimerGDate._runFn = runFn;
            _nTimerGDate._firstTime = firstInterval;
            Add(_nTimerGDate);
            return _nTimerGDate;
        }


        public void Add(NTimerGDate d)
        {
            // Example: at unscaledTime 10 with _firstTime 0.5 and _interval 2, the first run comes
            // on the first frame after 10.5, then after 12.5, 14.5 and so on.
            if (d._firstTime >= 0)
            {
                d._nextTime = Time.unscaledTime + d._firstTime;
            }
            else
            {
                d._nextTime = Time.unscaledTime + d._interval;
            }
            AddTimerG(d);
        }

        private void AddTimerG(NTimerGDate d)
        {

            if (_timerGs.Count == 0)
            {
                _timerGs.Add(d);
                return;
            }

            // Inserts before the first item with a strictly later time, so equal times keep their
            // insertion order. Example: [2, 5] plus a new 5 gives [2, 5, new 5].
            for (int i = 0; i < _timerGs.Count; i++)
            {
                if (d._nextTime < _timerGs[i]._nextTime)
                {
                    _timerGs.Insert(i, d);
                    break;
                }
                else if (i == _timerGs.Count - 1)
                {
                    _timerGs.Add(d);
                    break;
                }
            }

        }

        public void Remove(NTimerGDate timeGDate)
        {
            // Only flags the item; Update drops and recycles it when its scan reaches it, which
            // may be several frames later if it sits behind items not yet due.
            if (timeGDate != null)
            {
                timeGDate.isRemove = true;
            }
        }


        /// <summary>
        /// Drops every task without returning any of them to the pool.
        /// </summary>
        public void Clear()
        {
            _timerGs.Clear();
        }

        public void Update()
        {
            _i = 0;
            for (; _i < _timerGs.Count; _i++)
            {
                _temp = _timerGs[_i];
                if (_temp.isRemove)
                {
                    _timerGs.RemoveAt(_i);
                    // Steps back so the scan stays on the element that has moved into this slot.
                    _i--;
                    RecycleItem(_temp);
                }
                else if (Time.unscaledTime > _temp._nextTime)
                {

                    //在标记移动之后执行的话，无法区分出 执行次数
                    if (_temp._runFn != null)
                    {
                        _temp._runFn(_temp);
                    }

                    // Advances from the scheduled time, not from now, so a late frame does not
                    // shift the runs that follow.
                    _temp._nextTime += _temp._interval;
                    // A zero interval runs once a frame, not again in the same pass.
                    if (_temp._interval <= 0)
                        _temp._nextTime = Time.unscaledTime;

                    // The callback may have cleared or shortened the list, so this is checked
                    // before the RemoveAt below.
                    if (_timerGs.Count == 0)
                    {
                        //如果在执行过程已被清空，则跳出
                        return;
                    }

                    if (_i >= _timerGs.Count)
                    {
                        Debug.LogError("NTimerG 异常: _i >= _timerGs.Count");
                        return;
                    }


                    // The task is taken out and, unless it has finished, AddTimerG puts it back at
                    // its new sorted place.
                    _timerGs.RemoveAt(_i);
                    _i--;
                    // Zero or negative means unlimited and is never decremented. Example: runCount
                    // 2 runs once, drops to 1 and is reinserted; the next run drops it to 0 and it
                    // is recycled.
                    if (_temp._runCount <= 0)
                    {
                    }
                    else
                    {
                        _temp._runCount--;
                        if (_temp._runCount <= 0)
                        {
                            RecycleItem(_temp);
                            continue;
                        }
                    }
                    AddTimerG(_temp);
                }
                else
                {
                    // The list is sorted, so the first item not yet due ends the pass.
                    return;
                }
            }
        }

        public static NTimerGDate GetItem()
        {


            lock (_cache_ds)
            {
                // Only items flagged isRemove with no callback, the state RecycleItem leaves, are
                // reused; any other dequeued item is discarded.
                while (_cache_ds.Count > 0)
                {
                    var _item = _cache_ds.Dequeue();
                    if (_item.isRemove)
                    {
                        if (_item._runFn != null)
                        {
                            continue;
                        }
                        _item.Init();
                        return _item;
                    }
                }
            }



            return new NTimerGDate();
        }

        public static void RecycleItem(NTimerGDate d)
        {
            // Items from the _My methods return here unchanged; after their last run Update drops
            // them from the list without pooling them.
            if (!d.autoRecycle)
            {
                return;
            }

            d.isRemove = true;
            d._ex = null;
            d._runFn = null;

            lock (_cache_ds)
            {
                _cache_ds.Enqueue(d);
            }

        }

    }
}
