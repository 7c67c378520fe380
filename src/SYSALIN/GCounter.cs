/*
 * Adds up counts and runs the end action the first time the sum reaches the total; a total of zero
 * or less fires on the first Add.
 */
using System;

namespace SYSALIN
{
    /// <summary>
    /// 计数器：累计到总数时执行一次结束函数
    /// </summary>
    public class GCounter
    {
        int _total;
        int _n;
        Action _onEnd;

        public GCounter(int total, Action onEnd)
        {
            _total = total;
            _onEnd = onEnd;
        }

        public void Add(int n = 1)
        {
            _n += n;
            if (_n >= _total && _onEnd != null)
            {
                // The action is cleared before it runs, so an Add made from inside it cannot fire
                // it again.
                var fn = _onEnd;
                _onEnd = null;
                fn();
            }
        }
    }
}
