/*
 * Drives countdowns and count-ups from a MonoBehaviour's Update. Start copies AllTime into
 * _countTime and records the start and end in both Unity Time.time and SYSALIN.CData.Time. After
 * that, one of CountTime, CountLocalTime or TotalTime is called every frame: it adds
 * Time.deltaTime and uses it up one _unitTime step at a time. Each step fires the second handlers,
 * and the step that ends a countdown calls Stop and then the finish handlers instead. Pause and
 * Continue toggle _isStart and keep a running total of paused time. The static helpers work on
 * dates against SYSALIN.CData.Time and need no instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace RENNOTIA
{
    /// <summary>
    /// 秒的倒计时器，方便计算用的倒计时器
    /// </summary>
    public class NTimer
    {

        //总倒计时时间
        private float _allTime;
        //倒计时剩余时间
        public float _countTime;

        /// <summary>
        /// 间隔单位时间时间
        /// </summary>
        private float _unitTime = 1f;
        //计时器已计时时间
        private float _deltaTime;
        /// <summary>
        /// 计时器是否启动
        /// </summary>
        public bool _isStart;

        /// <summary>
        /// Until the first Start, this holds DateTime.MinValue and _endTime holds
        /// DateTime.MaxValue; Start sets both from SYSALIN.CData.Time.
        /// </summary>
        public System.DateTime _startTime = System.DateTime.MinValue;
        private System.DateTime _endTime = System.DateTime.MaxValue;

        private float _startFloatTime;
        private float _endFloatTime;
        /// <summary>
        /// Pause and Continue stamp these with Time.time, and _allPauseFloatTime sums the gaps so
        /// that CountLocalTime moves its end back by the time spent paused.
        /// </summary>
        private float _pauseFloatTime;
        private float _continueFloatTime;
        private float _allPauseFloatTime;
        private float _lastTime;


        /// <summary>
        /// Handlers run in the order they were added; the Add methods skip a delegate that is
        /// already present, using delegate equality.
        /// </summary>
        private List<Action<NTimer>> OnFinishCount = new List<Action<NTimer>>();
        private List<Action<NTimer>> OnSecondAfter = new List<Action<NTimer>>();


        /// <summary>
        /// 计数器是否已通过Start();开始计数，Stop();后为 false
        /// </summary>
        public bool _isCount;
        public int ID;
        public object _data;




        /// <summary>
        /// Nothing runs yet; _countTime stays 0 until Start copies _allTime into it.
        /// </summary>
        public NTimer(float allTime = 0f, float unitTime = 1)
        {
            this._allTime = allTime;
            this._unitTime = unitTime;
        }

        public void AddFinishEvent(Action<NTimer> Events)
        {

            if (!OnFinishCount.Contains(Events))
            {
                OnFinishCount.Add(Events);
            }
        }

        public void AddSecondEvent(Action<NTimer> Events)
        {

            if (!OnSecondAfter.Contains(Events))
            {
                OnSecondAfter.Add(Events);
            }
        }

        public void ClearFinishEvent()
        {
            OnFinishCount.Clear();
        }

        public void ClearSecondEvent()
        {
            OnSecondAfter.Clear();
        }

        /// <summary>
        /// Fires every second handler once, right away, whatever the state of _isStart.
        /// </summary>
        public void SecondAfter()
        {
            for (int i = 0; i < OnSecondAfter.Count; i++)
            {
                OnSecondAfter[i](this);
            }
        }

        public float UnitTime
        {
            get { return _unitTime; }
            set
            {
                // Zero or negative values are logged and ignored, so the previous step length
                // stays.
                if (value <= 0)
                {
                    Debug.LogError("单位时间不能小于0秒");
                    return;
                }
                this._unitTime = value;
            }
        }

        public float AllTime
        {
            get { return _allTime; }
            set
            {
                this._allTime = value;
            }
        }

        public void SetAllTime(System.DateTime start, System.DateTime end)
        {
            if (end < start)
            {
                Debug.LogError(string.Format("结束时间不能小于开始时间 S:{0}-E:{1}", start, end));
                AllTime = 0;
                return;
            }

            // The tick difference is divided as long integers before conversion, so whole seconds
            // only: a span of 2.9 s gives AllTime 2.
            AllTime = Convert.ToSingle((end.Ticks - start.Ticks) / TimeSpan.TicksPerSecond);
        }
        public System.DateTime StartTime
        {
            get
            {
                return this._startTime;
            }
        }

        public System.DateTime EndTime
        {
            get
            {
                return this._endTime;
            }
        }

        public float StartFloatTime
        {
            get
            {
                return this._startFloatTime;
            }
        }

        public float EndFloatTime
        {
            get
            {
                return this._endFloatTime;
            }
        }

        /// <summary>
        /// Resets the counters and the pause total, so calling Start on a running timer restarts it
        /// from the full AllTime; onStart runs last, after _isStart is already true.
        /// </summary>
        public void Start(Action<NTimer> onStart = null)
        {
            this._isCount = true;
            this._deltaTime = 0;
            this._allDeltaTime = 0;
            _countTime = _allTime;


            _startFloatTime = Time.time;
            _startTime = SYSALIN.CData.Time;
            _endFloatTime = Time.time + _allTime;
            _endTime = SYSALIN.CData.Time.AddSeconds(_allTime);
            _allPauseFloatTime = 0;
            _isStart = true;
            if (onStart != null)
            {
                onStart(this);
            }
        }



        public void Pause()
        {
            _isStart = false;
            _pauseFloatTime = Time.time;
        }

        public void Continue()
        {
            // Only CountLocalTime reads the pause total; CountTime and TotalTime simply skip
            // frames while _isStart is false.
            _isStart = true;
            _continueFloatTime = Time.time;
            _allPauseFloatTime += _continueFloatTime - _pauseFloatTime;
        }



        /// <summary>
        /// 停止计时器，和Start();方法配合使用实现倒计时效果
        /// </summary>
        public void Stop()
        {
            // _countTime is refilled to AllTime, so finish handlers that run right after Stop see
            // the full value, not zero; _allDeltaTime is kept until the next Start.
            this._countTime = _allTime;
            this._deltaTime = 0;
            _isStart = false;
            this._isCount = false;
        }

        /// <summary>
        /// 需要挂载在MonoBehaviour的Update();方法中使用，按启动后经过的时间判断倒计时结束，和Start()方法配合使用实现倒计时效果
        /// </summary>
        public void CountLocalTime()
        {

            if (!_isStart) return;
            this._deltaTime += Time.deltaTime;
            // At most one _unitTime is used per call; any excess stays in _deltaTime for later
            // calls.
            if (this._deltaTime < _unitTime) return;
            this._countTime -= _unitTime;
            this._deltaTime -= _unitTime;
            _allDeltaTime += _unitTime;
            // The end is judged from Time.time since Start, less paused time, and only on calls
            // that complete a step. Example: AllTime 10 with 3 s paused ends on the first step at
            // or after 13 s past Start.
            if ((Time.time - _startFloatTime) >= _allTime + _allPauseFloatTime)
            {
                Stop();
                for (int i = 0; i < OnFinishCount.Count; i++)
                {
                    OnFinishCount[i](this);
                }
            }
            else
            {
                for (int i = 0; i < OnSecondAfter.Count; i++)
                {
                    OnSecondAfter[i](this);
                }
            }
        }
        //已经计时的时间
        private float _allDeltaTime;
        public float AllDeltaTime
        {
            get { return _allDeltaTime; }
        }

        /// <summary>
        /// Ends by step count alone. Example: AllTime 3 with unit 1: the steps at about 1 s and 2 s
        /// leave _countTime at 2 and 1 and fire the second handlers; the step at 3 s reaches 0,
        /// calls Stop and fires the finish handlers.
        /// </summary>
        public void CountTime()
        {

            if (!_isStart) return;
            this._deltaTime += UnityEngine.Time.deltaTime;
            if (this._deltaTime < _unitTime) return;
            this._countTime -= _unitTime;
            this._deltaTime -= _unitTime;
            _allDeltaTime += _unitTime;

            if (_countTime <= 0)
            {
                Stop();

                for (int i = 0; i < OnFinishCount.Count; i++)
                {
                    OnFinishCount[i](this);
                }
            }
            else
            {
                for (int i = 0; i < OnSecondAfter.Count; i++)
                {
                    OnSecondAfter[i](this);
                }
            }
        }




        /// <summary>
        /// 已经进行了多少秒
        /// </summary>
        public float TotalTimes
        {
            get
            {
                return _allDeltaTime;
            }
        }

        /// <summary>
        /// 用于获取已经进行了多少秒
        /// </summary>
        public void TotalTime()
        {
            // Counts up without end: each step adds _unitTime and fires the second handlers, and
            // no finish handler ever runs from here.
            if (!_isStart) return;
            this._deltaTime += Time.deltaTime;
            if (this._deltaTime < _unitTime) return;
            _allDeltaTime += _unitTime;
            this._deltaTime -= _unitTime;

            for (int i = 0; i < OnSecondAfter.Count; i++)
            {
                OnSecondAfter[i](this);
            }
        }

        /// <summary>
        /// Compares the calendar fields only; the time of day is ignored.
        /// </summary>
        public static bool IsToday(DateTime today, DateTime v)
        {
            return v.Year == today.Year && v.Month == today.Month && v.Day == today.Day;
        }

        /// <summary>
        /// Each unit is written only when the remainder is strictly larger than that unit. Example:
        /// 90061 gives 1 day (3661 left), 1 hour (61 left), 1 minute and 1 second. Zero or negative
        /// input returns an empty string.
        /// </summary>
        public static string GetCountTimeDes(int second)
        {

            string des = string.Empty;
            int _d = 24 * 3600;
            if (second > _d)
            {
                int _s = second % _d;
                des = string.Format("{0}{1}天", des, (second - _s) / _d);
                second = _s;
            }
            _d = 1 * 3600;
            if (second > _d)
            {
                int _s = second % _d;
                des = string.Format("{0}{1}小时", des, (second - _s) / _d);
                second = _s;
            }
            _d = 1 * 60;
            if (second > _d)
            {
                int _s = second % _d;
                des = string.Format("{0}{1}分", des, (second - _s) / _d);
                second = _s;
            }
            _d = 0;
            if (second > _d)
            {
                des = string.Format("{0}{1}秒", des, second);
            }
            return des;

        }
        /// <summary>
        /// 是否在活动时间内
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static bool IsInCanDoTime(List<int> start, List<int> end)
        {
            // Both bounds are exclusive, and negative list entries take the current field through
            // ListToTime.
            var st = ListToTime(start);
            var ed = ListToTime(end);
            if (st < SYSALIN.CData.Time && SYSALIN.CData.Time < ed)
            {
                return true;
            }
            return false;
        }

        public static bool IsInCanDoTime(System.DateTime start, System.DateTime end)
        {

            if (start < SYSALIN.CData.Time && SYSALIN.CData.Time < end)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将负数解析成当前时间，如果参数不足6个，将返回默认时间
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static System.DateTime ListToTime(List<int> list)
        {

            // Entries are read as year, month, day, hour, minute, second, and extra entries are
            // ignored; values out of range make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            if (list.Count < 6)
            {
                Debug.LogError("列表时间条件不足！");
                return new System.DateTime();
            }
            // Example: {-1,-1,-1,20,0,0} means today at 20:00:00 by SYSALIN.CData.Time.
            int year = list[0] < 0 ? SYSALIN.CData.Time.Year : list[0];
            int month = list[1] < 0 ? SYSALIN.CData.Time.Month : list[1];
            int day = list[2] < 0 ? SYSALIN.CData.Time.Day : list[2];
            int hour = list[3] < 0 ? SYSALIN.CData.Time.Hour : list[3];
            int min = list[4] < 0 ? SYSALIN.CData.Time.Minute : list[4];
            int sec = list[5] < 0 ? SYSALIN.CData.Time.Second : list[5];
            return new System.DateTime(year, month, day, hour, min, sec);

        }

        /// <summary>
        /// 刷新次数限制
        /// </summary>
        /// <param name="lastDoTime"></param>
        /// <returns></returns>
        public static bool CanRefreshDo(DateTime lastDoTime)
        {
            return lastDoTime < GetPreRefreshTime();
        }

        /// <summary>
        /// 获取上次更新的时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetPreRefreshTime()
        {
            // The daily boundary is 05:00. Example: at 03:00 on the 10th this returns 05:00 on the
            // 9th, and at 07:00 it returns 05:00 on the 10th.
            var dt = new System.DateTime(SYSALIN.CData.Time.Year, SYSALIN.CData.Time.Month, SYSALIN.CData.Time.Day, 5, 0, 0);
            if (SYSALIN.CData.Time < dt)
            {
                dt = dt.AddDays(-1);
            }
            return dt;
        }
    }
}
