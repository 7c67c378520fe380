using System;

namespace SYSALIN
{
    /// <summary>
    /// GPGridM类的事件,记录每个对象所关联时间
    /// </summary>
    public class GEventRun
    {
        public object _owner;
        /// <summary>
        /// UI要监听的事件
        /// </summary>
        public string _eventName = string.Empty;
        /// <summary>
        /// UI要监听的事件ID
        /// </summary>
        public int _eventID;
        /// <summary>
        /// 当监听的事件出现时要的执所行的函数
        /// </summary>
        public Action<GEvent> _fn;
        /// <summary>
        /// 执行的参数
        /// </summary>
        public object[] _runArgs;
        /// <summary>
        /// 事件是整形EventID时返回真
        /// </summary>
        /// <returns></returns>
        public bool EventIsInt()
        {
            // An empty name marks an ID-based event, so a name-based subscription must never use
            // string.Empty.
            return _eventName == string.Empty;
        }
        /// <summary>
        /// 运行
        /// </summary>
        /// <param name="e"></param>
        public void Run(GEvent e)
        {
            // A null handler is skipped rather than throwing.
            if (_fn != null) _fn(e);
        }
    }
}
